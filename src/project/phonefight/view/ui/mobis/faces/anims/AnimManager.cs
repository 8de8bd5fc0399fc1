/*
 * Turns item animation ids into animation objects for mob faces. The two Get…Enum methods map id
 * strings to enum values, and those values choose which Anim subclass to build. Use anims can
 * receive a shape taken from Pools.Shape for a sprite asset id. GetAnimAssets walks a list of
 * items and collects the asset names their impact anims need. One lazily created instance is
 * reached through Instance, and the class keeps no other state.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact;
using Object = UnityEngine.Object;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims
{
    public class AnimManager
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static AnimManager instance;

        /// <summary>
        /// Private, so the only instance is the one Instance creates.
        /// </summary>
        private AnimManager()
        {
        }

        public Anim GetUseAnim(UseAnimEnum uae, string withAssetId)
        {
            // The shape is created before the switch for every uae value, but only the first five
            // cases pass it to their anim.
            var shape = Pools.Shape.Create(withAssetId);
            
            switch (uae)
            {
                case UseAnimEnum.TRANCHE:
                    return new TrancheUseAnim(shape);
					
                case UseAnimEnum.TIR:
                    return new TirUseAnim(shape);

                case UseAnimEnum.RAFALE:
                    return new RafaleUseAnim(shape);

                case UseAnimEnum.PROTECTION:
                    return new ProtectionUseAnim(shape);
                    
                case UseAnimEnum.LAUNCH:
                    return new LaunchUseAnim(shape);
					
                case UseAnimEnum.CHOC:
                    return new ChocUseAnim();
					
                default:
                    // An unmatched value gives null here, whereas GetImpactAnim falls back to the
                    // choc impact.
                    return null;
            }
        }

        public Anim GetUseAnim(UseAnimEnum uae, ItemDto item)
        {
            // Uses the item's big sprite id as the shape asset, so item and its SpriteAssetIdBig
            // must be non-null.
            return GetUseAnim(uae, item.SpriteAssetIdBig.SpriteID);
        }

        public Anim GetImpactAnim(ImpactAnimEnum iae)
        {
            switch (iae)
            {
                case ImpactAnimEnum.TRANCHE:
                    return new TrancheImpactAnim();
					
                case ImpactAnimEnum.TIR:
                    return new TirImpactAnim();

                case ImpactAnimEnum.RAFALE:
                    return new RafaleImpactAnim();

                case ImpactAnimEnum.EXPLOSION:
                    return new ExplosionImpactAnim();

                case ImpactAnimEnum.FLAMME:
                    return new FlammeImpactAnim();
					
                case ImpactAnimEnum.POISON:
                    return new PoisonImpactAnim();
					
                case ImpactAnimEnum.ELECTRO_MAGIC_UP:
                    return new ElectroMagicUpImpactAnim();
					
                case ImpactAnimEnum.CHOC:
                    return new ChocImpactAnim();
					
                default:
                    // Any unmatched value falls back to the choc impact, so this method never
                    // returns null.
                    return new ChocImpactAnim();
            }
        }

        /// <summary>
        /// Example: items with impact ids "tir", "rafale" and "poison" give ["tir", "tir",
        /// "effect_poison"]. Duplicates are kept. CHOC, ELECTRO_MAGIC_UP and unknown ids add
        /// nothing. An empty list gives an empty list, and a null list throws on Count.
        /// </summary>
        public List<string> GetAnimAssets(List<ItemDto> forItems)
        {
            var ret = new List<string>();

            ImpactAnimEnum iae;
			
            for (int i = 0, len = forItems.Count; i < len; i++)
            {
                iae = GetImpactAnimEnum(forItems[i].ImpactAnimId);
				
                switch (iae)
                {
                    case ImpactAnimEnum.EXPLOSION:
                        ret.Add("explosion");
                        break;
					
                    case ImpactAnimEnum.TRANCHE:
                        ret.Add("tranche");
                        break;

                    case ImpactAnimEnum.FLAMME:
                        // Asset names need not match the enum name; here FLAMME needs "fight1".
                        ret.Add("fight1");
                        break;

                    case ImpactAnimEnum.POISON:
                        ret.Add("effect_poison");
                        break;

                    case ImpactAnimEnum.RAFALE:
                        ret.Add("tir");
                        break;

                    case ImpactAnimEnum.TIR:
                        ret.Add("tir");
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and "lancer" gives LAUNCH. Any other string,
        /// including null (a null string matches no case), falls to CHOC.
        /// </summary>
        public UseAnimEnum GetUseAnimEnum(string forId)
        {
            switch (forId)
            {
                case "tranche":
                    return UseAnimEnum.TRANCHE;

                case "tir":
                    return UseAnimEnum.TIR;

                case "protection":
                    return UseAnimEnum.PROTECTION;

                case "rafale":
                    return UseAnimEnum.RAFALE;

                case "lancer":
                    return UseAnimEnum.LAUNCH;

                default:
                    return UseAnimEnum.CHOC;
            }
        }

        /// <summary>
        /// Like GetUseAnimEnum, any unmatched or null id gives CHOC. No "choc" case is needed,
        /// because CHOC is already the default.
        /// </summary>
        public ImpactAnimEnum GetImpactAnimEnum(string forId)
        {
            switch (forId)
            {
                case "tranche":
                    return ImpactAnimEnum.TRANCHE;

                case "tir":
                    return ImpactAnimEnum.TIR;

                case "explosion":
                    return ImpactAnimEnum.EXPLOSION;

                case "flamme":
                    return ImpactAnimEnum.FLAMME;

                case "rafale":
                    return ImpactAnimEnum.RAFALE;

                case "poison":
                    return ImpactAnimEnum.POISON;

                case "electro_magic_up":
                    return ImpactAnimEnum.ELECTRO_MAGIC_UP;

                default:
                    return ImpactAnimEnum.CHOC;
            }
        }

        public static AnimManager Instance
        {
            get
            {
                // Created on the first read and returned unchanged on every later read.
                if (instance == null)
                {
                    instance = new AnimManager();
                }

                return instance;
            }
        }
    }
}
