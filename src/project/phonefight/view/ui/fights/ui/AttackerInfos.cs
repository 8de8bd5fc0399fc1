/*
 * Attacker side of the fight info bars. init moves the life and name bars one bar-width left of
 * their origin and orients them Right. Show slides the name bar to 0 over 0.25 and, after a 0.1
 * delay, the life bar to a scaled -15.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.fights.dto;

namespace com.nordevo.project.phonefight.view.ui.fights.ui
{
    public class AttackerInfos : Infos
    {
        public AttackerInfos (FightMobiModel model) : base (model)
        {
        }

        protected override void init() {
            // This runs from the Infos constructor, so the bars exist before this subclass's own
            // constructor body runs.
            base.init();
            
            lifeBar.X = -lifeBar.Width;
            nameBar.X = -nameBar.Width;
            lifeBar.Orientation = Orientation.Right;
            nameBar.Orientation = Orientation.Right;
        }
        
        public override void Show ()
        {
            
            Tween.Create(lifeBar).Delay(0.1f).To(0.25f,
                    TweenParams.Create().PositionX(MobiDisplay.Get(-15))
            );
            
            Tween.Create(nameBar).To(0.25f,
                    TweenParams.Create().PositionX(0)
            );
            
        }
    }
}
