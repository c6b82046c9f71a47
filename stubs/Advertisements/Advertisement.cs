// Stands in for the ads service (UnityEngine.Advertisements): an ad is always ready and is watched to its end at once.
using System;

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static bool IsReady (string placementId) => true;

		public static void Show (string placementId) {
		}

		public static void Show (string placementId, ShowOptions showOptions) {
			showOptions.resultCallback (ShowResult.Finished);
		}
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult { Failed, Skipped, Finished }
}
