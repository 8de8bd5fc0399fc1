using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.purchase{
	/// <summary>
	/// A price is itself a command, so paying is run through the command system; it also shows a
	/// prompt and reports whether it can currently be achieved.
	/// </summary>
	public interface IPrice : ICommand, IPromptable, IAchievable {

		/**
		 * IsAsynchrone() returns true : the command is asynchrone,
		 * your application can do stuff while command finishes his execution
		 * Otherwise, the command is synchrone, it should be executed while 
		 * everything else is blocked
		 */
		bool IsAsynchrone ();

		/**
		 * ShouldBeOnTime() returns true : when the command is added, you should  
		 * execute it immediately, do not delay it. It is for instance the case 
		 * when your detects a networker. He/She should be attached immediately when
		 * you want to show his/her profile.
		 * If ShoudBeOnTime() return false, it is actually well done to add several 
		 * commands and delay their execution in a command manager. It is for instance 
		 * the case when an action in the game should produce a delayed achievement.
		 */
		bool ShouldBeOnTime ();
	}
}
