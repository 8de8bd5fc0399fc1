/*
 * Builds a life bar and a name bar from a fighter model, with the name bar placed a scaled 70
 * below the life bar. The life bar is updated whenever the model sends mobiNotifLifeChange. init
 * is virtual and runs inside the constructor, so subclass overrides run before their own
 * constructors' bodies.
 */
using UnityEngine;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.fights.ui
{
    public class Infos : ShakeableContainer
    {
        public Infos(FightMobiModel model)
        {
            // Assigned before init because init reads the model's life points and name.
            this.model = model;

            init();
        }


        private void lifeChangeHandler(Notif ntf) {
            MainAlsarex.Debug("lifeChangeHandler: " + model.LifePoints);
            // Sets the bar to the model's current total, so however many changes happen, the last
            // notif shows the latest value.
            lifeBar.Hp = model.LifePoints;
        }

        protected virtual void init() {
            MainAlsarex.Debug("infos init : " + model.LifePoints);
            lifeBar = new LifeBar(model.LifePoints);
            AddChild(lifeBar);

            nameBar = new NameBar(model.Name);
            nameBar.Y = lifeBar.Y + MobiDisplay.Get(70);
            AddChild(nameBar);

            model.AddNotifListener("mobiNotifLifeChange", this.lifeChangeHandler);
        }

        public virtual void Show() {
            
        }
    }
}
