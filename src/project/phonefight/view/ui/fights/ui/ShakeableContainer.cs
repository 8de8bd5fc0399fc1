/*
 * Container base shared by Infos and OpponentAvatar. It holds the model, life bar and name bar
 * fields that Infos fills in, and a Shake that jitters the whole container.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.fights.ui
{
    public class ShakeableContainer : Container
    {
    
        protected FightMobiModel model;

        public ShakeableContainer()
        {
        }

        protected LifeBar lifeBar;
        protected NameBar nameBar;

        public virtual void Shake() {
            // X and Y are read once while the chain is built, so each target is relative to the
            // position at call time. Seven 0.04 steps, with scaled offsets shrinking from 10 to 3
            // and ending back on the starting point, last 0.28 in total.
            Tween.Create(this).
                To(0.04f, 
                    TweenParams.Create().Position(this.X - MobiDisplay.Get(10), this.Y - MobiDisplay.Get(10))
                ).
                To(0.04f, 
                    TweenParams.Create().Position(this.X + MobiDisplay.Get(10), this.Y + MobiDisplay.Get(10))
                ).
                To(0.04f, 
                    TweenParams.Create().Position(this.X - MobiDisplay.Get(8), this.Y - MobiDisplay.Get(8))
                ).
                To(0.04f, 
                    TweenParams.Create().Position(this.X + MobiDisplay.Get(8), this.Y + MobiDisplay.Get(8))
                ).
                To(0.04f, 
                    TweenParams.Create().Position(this.X - MobiDisplay.Get(5), this.Y + MobiDisplay.Get(5))
                ).
                To(0.04f, 
                    TweenParams.Create().Position(this.X + MobiDisplay.Get(3), this.Y - MobiDisplay.Get(3))
                ).
                To(0.04f, 
                    TweenParams.Create().Position(this.X, this.Y)
                );
        }
    }
}
