/*
 * Animates a burst of profit particles toward a target point. Every particle starts at the origin
 * with a random vertical speed and a random phase, and stays parked at a large negative X until
 * its phase passes its Id. After that, each Update adds its speed to Y while easing X toward
 * destinationX with a cosine sway. A particle whose Y goes past destinationY is killed, and once
 * the kill tally reaches the particle count a COMPLETE notif is dispatched.
 */
using System;

using com.nordevo.fw.unity.view.display.particles;
using com.nordevo.fw.unity.notif;

using UnityEngine;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mainface.profits
{
    public class ProfitParticulesBehavior : ParticulesBehavior
    {


        private int killedCount;
        private float destinationX;
        private float destinationY = MobiDisplay.Get(1000);



        public ProfitParticulesBehavior() : base()
        {
        }

        public ProfitParticulesBehavior(float destX, float destY) : base()
        {
            destinationX = destX;
            destinationY = destY;
        }

        public ProfitParticulesBehavior(float destX) : base()
        {
            destinationX = destX;
        }

        protected override void init()
        {
            for (Particule p = Head; p != null; p = p.Next)
            {
                reset(p);
            }
        }


        private void reset(Particule p)
        {
            p.X = 0;
            p.Y = 0;
            p.Vx = 0;
            p.Tx = UnityEngine.Random.Range(0, Mathf.PI*2);
            p.Vy = MobiDisplay.Get(12) + UnityEngine.Random.Range(0f, MobiDisplay.Get(5f));
        }



        public override void Update()
        {
            Particule p = Head;
            while (p != null)
            {
                if (p.Y > destinationY)
                {
                    if (!p.Killed)
                    {
                        kill(p);
                    }
                }
                else
                {
                    // Tx grows by 0.25 per Update, so it also works as a start delay: a particle
                    // with Id 10 and a starting Tx of 3 stays parked for 28 updates.
                    if (p.Tx > p.Id)
                    {
                        if (p.X < 0 && p.Tx - p.Id < 1)
                        {
                            p.X = 0;
                        }

                        // Each step closes a tenth of the gap to destinationX and adds a sway of
                        // up to Get(10): at X 0 with destinationX 100, Vx is 10 plus the cosine
                        // term.
                        p.Vx = (destinationX - p.X)/10 + Mathf.Cos(p.Tx) * MobiDisplay.Get(10);
                        p.X += p.Vx;
                        p.Y += p.Vy;
                    }
                    else
                    {
                        p.X = -MobiDisplay.Get(2000);
                    }

                    p.Tx += 0.25f;
                }
                p = p.Next;
            }
        }

        public void kill(Particule p)
        {
            p.Killed = true;
            killedCount++;
            if (killedCount >= Count)
            {
                DispatchNotif(new Notif(Notif.COMPLETE));
            }
        }

    }
}
