// Stand-in for the legacy global helpers the game calls: the Android JNI wrappers JNI and JavaVM,
// Unity 4's on-screen keyboard iPhoneKeyboard/iPhoneKeyboardType, and fastJSON's GenericGetter delegate.
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Android JNI bridge: the only real call is CallVoidMethod, which hands the Java string to Receiver
/// (set by the device stand-in); the other calls return plain non-zero handles, and DeleteLocalRef frees a string's.
/// </summary>
public static class JNI
{
	private static long nextHandle = 0x1000;
	private static readonly Dictionary<IntPtr, string> strings = new Dictionary<IntPtr, string>();

	/// <summary>Receives every string passed to CallVoidMethod (the Java side's unityCall). While null, it is printed.</summary>
	public static Action<string> Receiver;

	private static IntPtr newHandle() { return new IntPtr(Interlocked.Increment(ref nextHandle)); }

	public static IntPtr FindClass(string name) { return newHandle(); }
	public static int GetStaticFieldID(IntPtr clazz, string name, string sig) { return (int)(Interlocked.Increment(ref nextHandle) & 0x7fffffff); }
	public static IntPtr GetStaticObjectField(IntPtr clazz, int fieldID) { return newHandle(); }
	public static IntPtr NewGlobalRef(IntPtr obj) { return obj; }
	public static int GetMethodID(IntPtr clazz, string name, string sig) { return (int)(Interlocked.Increment(ref nextHandle) & 0x7fffffff); }

	public static IntPtr NewStringUTF(string bytes)
	{
		IntPtr h = newHandle();
		lock (strings) strings[h] = bytes;
		return h;
	}

	public static void CallVoidMethod(IntPtr obj, int methodID, IntPtr arg)
	{
		string s;
		lock (strings)
		{
			strings.TryGetValue(arg, out s);
		}
		Action<string> r = Receiver;
		if (r != null) r(s);
		else Console.WriteLine("[JNI unityCall] " + s);
	}

	public static void DeleteLocalRef(IntPtr obj)
	{
		lock (strings) strings.Remove(obj);
	}
}

public static class JavaVM
{
	public static int AttachCurrentThread() { return 0; }
	public static int DetachCurrentThread() { return 0; }
}

namespace UnityEngine
{
	public enum iPhoneKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7
	}

	/// <summary>On-screen keyboard: Open returns the current instance, whose text/done the Player's "type" command sets.</summary>
	public sealed class iPhoneKeyboard
	{
		private string currentText;

		private iPhoneKeyboard(string text)
		{
			currentText = text ?? "";
			active = true;
		}

		/// <summary>The keyboard opened last (null before any); the Player types into it.</summary>
		public static iPhoneKeyboard Current { get; private set; }

		public static bool visible { get { return Current != null && Current.active; } }

		public string text
		{
			get { return currentText; }
			set { currentText = value ?? ""; }
		}

		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public bool active { get; set; }

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType)
		{
			return Open(text, keyboardType, true, false, false, false, "");
		}

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection)
		{
			return Open(text, keyboardType, autocorrection, false, false, false, "");
		}

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			return Open(text, keyboardType, autocorrection, multiline, false, false, "");
		}

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			return Open(text, keyboardType, autocorrection, multiline, secure, false, "");
		}

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			if (Current != null) Current.active = false;
			Current = new iPhoneKeyboard(text);
			return Current;
		}

		/// <summary>What the user does: replaces the text, then closes the keyboard with done.</summary>
		public void Type(string newText)
		{
			text = newText;
			done = true;
			active = false;
		}
	}
}

namespace fastJSON.Reflection
{
	public delegate object GenericGetter(object obj);
}
