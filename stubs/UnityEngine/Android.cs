// Stand-in for the engine's Android bridge: a device stand-in that prints each call and returns defaults, so a share can be seen without a phone.
using System;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject {
		readonly string description;
		public AndroidJavaObject(string className, params object[] args) : this(Describe("new " + className, args), true) { }
		internal AndroidJavaObject(string description, bool show) {
			this.description = description;
			if (show) Console.WriteLine("[android] " + description);
		}
		internal static string Describe(string call, object[] args) => call + "(" + string.Join(", ", args.Select(a => a?.ToString() ?? "null")) + ")";
		public override string ToString() => description;

		// A call that gives back a Java object gets a stand-in object named after the call.
		protected T Answer<T>(string call, object[] args) {
			string text = Describe(description + "." + call, args);
			Console.WriteLine("[android] " + text);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(text, false) : default;
		}
		public void Call(string method, params object[] args) => Answer<object>(method, args);
		public T Call<T>(string method, params object[] args) => Answer<T>(method, args);
		public T CallStatic<T>(string method, params object[] args) => Answer<T>(method, args);
		public T GetStatic<T>(string field) => Answer<T>(field, new object[0]);
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
