/*
 * Holds one public isSafe flag, which is true unless the constructor is given another value.
 */
using UnityEngine;

namespace com.nordevo.project.phonefight.model.db {	
	public class ThreadSafeChecker {
		public bool isSafe;
		
		public ThreadSafeChecker(bool isSafe) {
			this.isSafe = isSafe;
		}
		
		public ThreadSafeChecker() {
			isSafe = true;
		}
	}
}
