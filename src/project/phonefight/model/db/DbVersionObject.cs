/*
 * Pairs a version type key with its integer version; DbSynchroManager builds currentVersions from
 * a list of these.
 */
using UnityEngine;

namespace com.nordevo.project.phonefight.model.db {	
	public class DbVersionObject {
		public string type;
		public int version;
		
		public DbVersionObject(string type, int version) {
			this.type = type;
			this.version = version;
		}
	}
}
