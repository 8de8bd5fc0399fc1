/*
 * Tween command that plays the sound effect with the stored id when executed; a null id plays
 * nothing.
 */
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.tween.commands
{
	public class CmdTweenPlaySoundFX :TweenCommand
	{
		private string soundId;
		public CmdTweenPlaySoundFX( string id)
		{
			this.soundId = id;
		}

		override public void Execute()
		{
			if( soundId != null ) MainScene.Scene.SoundManager.PlayFX( soundId);
		}
	}
}
