/*
 * Carries the data the after-fight screen needs: the finished fight or the tournament, the
 * opponent description and the FightUIParam used to start that fight. Fight resolves to the
 * tournament's next fight whenever a tournament is set, and FightGains follows the same choice.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.afterfight {
	public class AfterFightUIParam:MMUIParam {
		protected string			afterFightType;
		protected Fight 			fight;			// when it's a single fight.
		protected Tournament			tournament;
		protected DistantMobiDescription	opponentDescription;
		
		public AfterFightUIParam():base() {
			initValues();
		}
		public AfterFightUIParam( Hashtable jsParam ):base() {
			initValues();
			FromHashtable( jsParam );
		}
		public AfterFightUIParam( string jsParam ):base() {
			initValues();
			FromJson( jsParam );
		}
		
		/// <summary>
		/// Virtual so subclasses can reset extra fields; the constructors call it before
		/// FromHashtable or FromJson fill the values.
		/// </summary>
		public virtual void initValues() {
			uiParamName = "AfterFightUIParam";

			fight = null;
			tournament = null;
			fightUIParam = null;
		}

		public DistantMobiDescription OpponentDescription {
			get {
				return opponentDescription;
			}
			set {
				opponentDescription = value;
			}
		}
		
		protected FightUIParam			fightUIParam;
		public FightUIParam FightUIParam {
			get {
				return fightUIParam;
			}
			set {
				fightUIParam = value;
			}
		}
		/// <summary>
		/// Reads through fightUIParam, which initValues sets to null, so FightUIParam must be
		/// assigned before this is read.
		/// </summary>
		public FightUIParam.FightTypes FightType {
			get {
				return fightUIParam.FightType;
			}
		}
		/// <summary>
		/// A set tournament takes priority: the stored single fight is returned only when
		/// tournament is null.
		/// </summary>
		public Fight Fight {
			get {
				if (tournament!=null) {
					return Tournament.NextFight;
				}
				return fight;
			}
			set {
				fight = value;	
			}
		}
		public System.Collections.Generic.List<com.nordevo.project.phonefight.model.gainandloss.GainLoss> FightGains {
			get {
				return Fight.Gains;
			}
		}
		public Tournament Tournament {
			get {
				return tournament;
			}
			set {
				tournament = value;
			}
		}

	}
}
