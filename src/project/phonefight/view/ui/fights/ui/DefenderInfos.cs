using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.fights.dto;

namespace com.nordevo.project.phonefight.view.ui.fights.ui
{
    /// <summary>
    /// Defender side of the fight info bars, oriented Left. Show slides the name bar to minus its
    /// own width over 0.25 and, after a 0.1 delay, the life bar to a scaled -450, so both end up on
    /// the left of the container's origin.
    /// </summary>
    public class DefenderInfos : Infos
    {
        private int pxNameBar;

        private int pxItemsBar;

        public DefenderInfos (FightMobiModel model) : base (model)
        {
        }

        protected override void init() {
            base.init();
            lifeBar.Orientation = Orientation.Left;
            nameBar.Orientation = Orientation.Left;
        }

        public override void Show ()
        {
            Tween.Create(lifeBar).Delay(0.1f).To(0.25f,
                    TweenParams.Create().PositionX(-MobiDisplay.Get(450))
            );
            
            Tween.Create(nameBar).To(0.25f,
                    TweenParams.Create().PositionX(-nameBar.Width)
            );
            
        }
    }
}
