/*
 * Holds one AnchorModel per AnchorId and a background color that starts white. Only setting the
 * color dispatches a CHANGE notif; storing anchor models notifies no listeners.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.project.phonefight.model.faces
{
	using Notif = com.nordevo.fw.unity.notif.Notif;
	using NotifDispatcher = com.nordevo.fw.unity.notif.NotifDispatcher;
	using AnchorId = com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors.AnchorId;
	using AnchorModel = com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors.AnchorModel;


	public class FaceModel : NotifDispatcher
	{
		private Dictionary<AnchorId, AnchorModel> anchorModels;

		private Color backgroundColor = Color.white;

		/*
         *
         * Constructor 
         */
		public FaceModel()
		{
			anchorModels = new Dictionary<AnchorId, AnchorModel>();
		}

		public void SetAnchorModel(AnchorModel anchorModel)
		{
			// Storing a model whose AnchorId is already present replaces the earlier entry without
			// error.
			anchorModels[anchorModel.AnchorId] = anchorModel;
		}

		public AnchorModel GetAnchorModel(AnchorId forAnchorId)
		{
			// Throws KeyNotFoundException when no model was stored for that id.
			return anchorModels[forAnchorId];
		}

		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set
			{
				backgroundColor = value;
				// Dispatches even when the new color equals the old one.
				DispatchNotif(new Notif(Notif.CHANGE));
			}
		}
	}
}
