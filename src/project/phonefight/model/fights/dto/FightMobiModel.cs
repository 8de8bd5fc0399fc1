/*
 * Holds one fighter's live state during a fight: its skin, items, life points, gold and
 * experience. Whenever life, gold or experience is set, it sends a MobiNotif through the inherited
 * NotifDispatcher so listeners can react.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.notif;


namespace com.nordevo.project.phonefight.model.fights.dto {
    public class FightMobiModel : NotifDispatcher {
        private SkinDescription skin;
        private Dictionary<string, ItemDto> items;
        private int lifePoints;
        private int lastLifePointsVariation;
        private int gold;
        private int exp;

        public string Id;
        public string Name;

        /// <summary>
        /// With this constructor, Id stays null.
        /// </summary>
        public FightMobiModel(): this(null) { }
        public FightMobiModel(string id) {
            Id = id;
        }

        public SkinDescription Skin{
            get { return skin; }
            set { skin = value; }
        }

        public int LifePoints{
            get { return lifePoints; }
            set {
                // The change is stored before the value is overwritten, so listeners reading
                // LastLifePointsVariation see it. Going from 50 to 38 gives -12. The notification
                // is sent even when the value is unchanged.
                lastLifePointsVariation = value - lifePoints;
                lifePoints = value;
                DispatchNotif(new MobiNotif("mobiNotifLifeChange"));
            }
        }

        public int LastLifePointsVariation{
            get { return lastLifePointsVariation; }
        }

        public int Gold{
            get { return gold; }
            set {
                gold = value;
                DispatchNotif(new MobiNotif("mobiNotifGoldChange"));
            }
        }

        public int Exp{
            get { return exp; }
            set {
                exp = value;
                DispatchNotif(new MobiNotif("mobiNotifExpChange"));
            }
        }

        public Dictionary<string, ItemDto> Items{
            get { return items; }
            set { items = value; }
        }
    }
}
