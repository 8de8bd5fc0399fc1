using System;
using com.nordevo.fw.unity.file;

namespace com.nordevo.project.phonefight.model.skills
{
	/**
	 * if class implements ISkillLauncher
	 * it means that it is a class that represents a skill (pill, magic, etc) acquired by the user 
	 * typically, when the user is attacked with a magic/pill/other, the skill's timer should start to tick
	 * 
	 * only one should be able to run at a time.
	 * 
	 */ 
	
	public interface ISkillLauncher {

		string SkillLauncherUniqueID {
			get;
		}

		/// <summary>
		/// Together with SkillRunDuration this sets when the skill stops: launch date plus run
		/// duration.
		/// </summary>
		DateTime SkillLaunchDate {
			get;
		}

		TimeSpan SkillRunDuration {
			get;
		}

		/// <summary>
		/// Picture and label of the source the skill was gained from.
		/// </summary>
		SpriteAssetID SkillGainSourcePictoId {
			get;
		}
		
		string SkillGainSourceLabel {
			get;
		}
	}

}
