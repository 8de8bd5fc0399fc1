/*
 * Shows the details of an item or of a care action in a closable popup of fixed width, built from
 * a PopupBuyDetailsParam. The constructor fills the inherited popupParam itself and picks
 * ItemDetails as the display content when ItemId is set, and CareActionDetails otherwise. Open
 * adds an optional header to the base AdditionalHeader once base.Open has created it. A close on a
 * care action also sends analytics before the base handling runs.
 */
using System;
using System.Collections.Generic;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.popup
{
    public class PopupBuyDetails : Popup
    {
        public const string POPUP_BUY_DETAILS_TRY_BUY = "popup_buy_details_try_buy";
        public const string POPUP_BUY_DETAILS_TRY_EQUIP = "popup_buy_details_try_equip";
        public const string POPUP_BUY_DETAILS_TRY_UNEQUIP = "popup_buy_details_try_unequip";
        public const string POPUP_BUY_DETAILS_TRY_CLOSE = "popup_buy_details_try_close";
        public const string POPUP_BUY_DETAILS_PROMPT_FAMILY = "popup_buy_details_prompt_family";
        
        protected PopupBuyDetailsParam detailsParam;
        
        private PopupBuyDetailsHeader header;

        /// <summary>
        /// Skips SetParams and sets ZLevel directly from the details param. The side paddings are
        /// zero, and top and bottom are 20 scaled units, which dimensioning takes as given because
        /// they are positive.
        /// </summary>
        public PopupBuyDetails (PopupBuyDetailsParam param)
        {
            this.detailsParam = param;
            this.popupParam = new PopupParam();
            this.popupParam.IsClosable = true;
            this.popupParam.PaddingLeft = 0;
            this.popupParam.PaddingRight = 0;
            this.popupParam.PaddingBottom = MobiDisplay.Get(20);
            this.popupParam.PaddingTop = MobiDisplay.Get(20);
            this.popupParam.ForcedWidth = MobiDisplay.Get(610);
            this.popupParam.CloseTouchJson = this.detailsParam.CloseTouchJson;

            this.ZLevel = this.detailsParam.ForcedZLevel;

            if(this.detailsParam.ItemId != null)
            {
				this.popupParam.DisplayContent = new ItemDetails(this.detailsParam);
            }
            else
            {
            	this.popupParam.DisplayContent = new CareActionDetails(this.detailsParam);
            }

            // Only detail types outside these four get a forced 610-unit height. The four listed
            // keep whatever ForcedHeight PopupParam starts with.
            if (this.detailsParam.DetailsType != "PopupBuyDetailsParamTypeCareAction"
               && this.detailsParam.DetailsType != "PopupBuyDetailsParamTypeItem"
               && this.detailsParam.DetailsType != "PopupBuyDetailsParamTypeItemEquipment"
               && this.detailsParam.DetailsType != "PopupBuyDetailsParamTypeItemGotoEquipment")
            {
                this.popupParam.ForcedHeight = MobiDisplay.Get(610);
            }
        }

        /// <summary>
        /// For a close on a care action that is not a direct purchase, sends a CarePopupClickNo
        /// event with the need, id and in-game type. When the in-game type's integer value is not
        /// 0, it also sends a second event whose name carries that type as a suffix. The base
        /// handler then runs the close JSON and dispatches CLOSE.
        /// </summary>
        protected override void touchUpHandler(Notif ntf)
        {
            if ((this.popupParam.DisplayContent is CareActionDetails) && ntf.CurrentTarget == this.btClose)
            {
                CareActionDto act = ((CareActionDetails)this.popupParam.DisplayContent).action;
                if (!act.IsDirectPurchase)
                {
                    AnalyticsNotif ntf2 = new AnalyticsNotif();
                    Dictionary<string, string> eventParams = new Dictionary<string, string>();
                    eventParams.Add("Need", act.NeedType.ToString());
                    eventParams.Add("Id", act.ID);
                    eventParams.Add("InGameType", act.InGameType.ToString());
                    ntf2.InitSimpleEvent("CarePopupClickNo", eventParams);
                    DispatchNotif(ntf2);

                    if (Convert.ToInt32(act.InGameType) != 0)
                    {
                        ntf2 = new AnalyticsNotif();
                        ntf2.InitSimpleEvent("CarePopupClickNo" + act.InGameType.ToString(), eventParams);
                        DispatchNotif(ntf2);
                    }
                }
            }

            base.touchUpHandler(ntf);
        }

        /// <summary>
        /// The header can only be added after base.Open, because init creates AdditionalHeader. It
        /// sits at Y -100 scaled units within that container.
        /// </summary>
        public override void Open()
        {
            base.Open();

            if (this.detailsParam.HasHeader)
            {
                this.header = new PopupBuyDetailsHeader(this.detailsParam);
                this.header.Y = MobiDisplay.Get(-100);
                this.AdditionalHeader.AddChild(this.header);
            }
        }

        /// <summary>
        /// The header is destroyed before base.Destroy, which destroys the AdditionalHeader
        /// container that holds it.
        /// </summary>
        public override void Destroy()
        {
            if(this.header != null)
            {
                this.header.Destroy();
                this.header = null;
            }

            base.Destroy();
        }
    }
}
