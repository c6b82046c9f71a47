// Stands in for the phone store's billing service: every purchase answers unpaid unless a test marked the product paid.
using System;
using System.Collections.Generic;

namespace Billing {
	public static class BillingService {

		static readonly List<string> paid = new List<string> ();

		// Called by tests only: the player has paid for this product.
		public static void MarkPaid (string product) {
			paid.Add (product);
		}

		public static void Purchase (string product, Action<bool> answer) {
			answer (paid.Contains (product));
		}

		// Answers with the products the account owns.
		public static void Restore (Action<string[]> answer) {
			answer (paid.ToArray ());
		}
	}
}
