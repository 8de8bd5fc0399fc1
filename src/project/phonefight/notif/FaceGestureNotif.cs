/*
 * Carries a detected face gesture name under the given type, and Clone copies both the type and
 * the gesture.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif {
	public class FaceGestureNotif : Notif {
		public string Gesture;
		public static string GESTURE_DETECTED = "face_gesture_detected";

		public FaceGestureNotif (string type, string g) : base(type, true) {
			Gesture = g;
		}

		public override Notif Clone () {
			return new FaceGestureNotif(Type, Gesture);
		}

	}
}
