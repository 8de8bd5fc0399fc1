/*
 * Holds the display state of one face anchor: its id, its skin, an optional accessory and a
 * feeling id. Only the feeling can change after construction, and each change is announced to
 * listeners through the inherited notification dispatcher.
 */
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors
{
        public class AnchorModel : NotifDispatcher
        {
                private AnchorId anchorId;

                private SkinItem skin;

                private SkinItem accessory;

                private string completeAssetId;

                /// <summary>
                /// Starts as the text form of the normal feeling, so a new anchor reads as normal
                /// before any feeling is set.
                /// </summary>
                private string feelingId = FeelingUtils.ToString(Feeling.Normal);

                /// <summary>
                /// Chains to the full constructor with no accessory.
                /// </summary>
                public AnchorModel(AnchorId anchorId, SkinItem skin) : this(anchorId, skin, null)
                {
                }

                public AnchorModel(AnchorId anchorId, SkinItem skin, SkinItem accessory)
                {
                        this.anchorId = anchorId;
                        this.skin = skin;
                        this.accessory = accessory;
                }

                public AnchorId AnchorId
                {
                        get
                        {
                                return anchorId;
                        }
                }

                public SkinItem Skin
                {
                        get
                        {
                                return skin;
                        }
                }

                public SkinItem Accessory
                {
                        get
                        {
                                return accessory;
                        }
                }

                public string FeelingId
                {
                        get
                        {
                                // Only the literal text "null" falls back to the normal feeling; a
                                // null reference is returned unchanged.
                                return feelingId != "null" ? feelingId : FeelingUtils.ToString(Feeling.Normal);
                        }
                        set
                        {
                                feelingId = value;
                                // Dispatches on every assignment, even when the value is
                                // unchanged, and uses the skin-change notification.
                                DispatchNotif(new AnchorNotif("AnchorNotifSkinChange"));
                        }
                }
        }
}
