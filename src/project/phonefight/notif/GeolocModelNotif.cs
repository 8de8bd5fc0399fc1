/*
 * A notice for geolocation status or coordinate changes that carries a distance in km.
 * DistanceInKm is set after construction, and Clone copies it along with the type.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.model;

namespace com.nordevo.project.phonefight.notif {
	public class GeolocModelNotif : Notif {
		public const string ON_STATUS_CHANGED = "onGeoStatusChanged";
		public const string ON_COORD_CHANGED = "onGeoCoordChanged";

		public double DistanceInKm;

		public GeolocModelNotif (string type) : base(type) {}

		public override Notif Clone () {
			GeolocModelNotif n = new GeolocModelNotif(Type);
			n.DistanceInKm = DistanceInKm;
			return n;
		}
	}
}
