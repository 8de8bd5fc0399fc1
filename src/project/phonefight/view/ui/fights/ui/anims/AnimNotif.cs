/*
 * Holds the string used as the type of the animation complete notification.
 */
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.ui.anims
{
    public class AnimNotif
    {

        public const string COMPLETE = "animNotifComplete";
        public AnimNotif()
        {
        }
    }
}
