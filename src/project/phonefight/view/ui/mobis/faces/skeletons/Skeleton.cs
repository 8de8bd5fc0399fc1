/*
 * A container of face anchors keyed by AnchorId, which builds each anchor, links it back to this
 * skeleton and adds it as a display child.
 */
using System.Collections.Generic;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using UnityEngine;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons

{
	public class Skeleton : Container
	{
		private Dictionary<AnchorId, Anchor> anchorsById;
		private Vector2 percent;
		
		public Skeleton()
		{
			anchorsById = new Dictionary<AnchorId, Anchor>();
		}
		
		public Anchor CreateAnchor(AnchorId id)
		{
			// Hair gets the masked HairAnchor, and only the right eye is built mirrored
			// horizontally.
			Anchor anchor = (id == AnchorId.Hair) ? new HairAnchor() : new Anchor(id == AnchorId.EyeR);
			anchor.skeleton = this;
			// Dictionary.Add throws on a duplicate id, so each id can be created only once.
			anchorsById.Add(id, anchor);
			AddChild(anchor);
			return anchor;
		}
		
		public Anchor GetAnchor(AnchorId id)
		{
			// The indexer throws KeyNotFoundException for an id that was never created.
			return anchorsById[id];
		}
		
		public Vector2 Percent
		{
			get
			{
				return percent;
			}
			private set
			{
				percent = value;
			}
		}
		
		public List<AnchorId> AnchorIds
		{
			get
			{
				// Each call builds a fresh list, so callers can change it without touching the
				// dictionary.
				List<AnchorId> anchorIds = new List<AnchorId>();
				foreach(AnchorId key in anchorsById.Keys)
				{
					anchorIds.Add(key);
				}
				return anchorIds;
			}
		}
	}
}
