/*
 * Wraps a description that is either a plain store product id or a JSON object string. The JSON
 * form is decoded lazily and the result is cached.
 */
using System;
using System.Collections;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.purchase
{
	public class PurchasableStringDesc
	{
		bool isItunesProductIdDesc;
		Hashtable htJsonDesc;

		string desc;

		IPurchasable purchasable;

		public PurchasableStringDesc (string desc) {
			this.Desc = desc;
		}

		public PurchasableStringDesc (IPurchasable purchasable) {
			this.Purchasable = purchasable;
		}

		public string Desc {
			get {
				return this.desc;
			}
			set {
				desc = value;
				htJsonDesc = null;
				// Only a leading "{" marks JSON. Setting a new value clears the cache, so JsonDesc
				// decodes the new text.
				if (value.IndexOf("{") == 0) {
					isItunesProductIdDesc = false;
				} else {
					isItunesProductIdDesc = true;
				}
			}
		}

		public Hashtable JsonDesc {
			get {
				if (isItunesProductIdDesc) {
					return null;
				}
				// Reached when built from an IPurchasable: desc is never set and the flag stays
				// false, so this returns null.
				if (desc == null) {
					return null;
				}
				if (htJsonDesc != null) {
					return htJsonDesc;
				}
				htJsonDesc = MainScene.Scene.JsonParser.DecodeToHashtable(desc);
				return htJsonDesc;
			}
		}

		public IPurchasable Purchasable { get { return this.purchasable; } set { this.purchasable = value; } }

		public bool IsItunesProductIdDesc { get { return this.isItunesProductIdDesc; } }
	}
}
