/*
 * Wraps either a command or a notification so that it can run as an ICommand, with an optional
 * picto carried along. Execute forwards to the command when one is set; otherwise it dispatches
 * the stored notification on the main scene. Cancel never undoes anything.
 */
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using UnityEngine;

namespace com.nordevo.project.phonefight.model.common.action
{
public class SimpleAction : ICommand
{
	private Notif notif;
	
	// in order to call a command or an other action which will be linked
    private ICommand command;
	
	// associated picto
	private SpriteAssetID picto;	
	
	/// <summary>
	/// Each constructor sets only one of notif or command and passes null for the other. The public
	/// properties can later set both, in which case the command wins.
	/// </summary>
	public SimpleAction(Notif notif, SpriteAssetID picto)
	{
		init(notif, null, picto);
	}
	
	public SimpleAction(Notif notif)
	{
		init(notif, null, null);
	}
	
	public SimpleAction(ICommand command, SpriteAssetID picto)
	{
		init(null, command, picto);
	}
	public SimpleAction(ICommand command)
	{
		init(null, command, null);
	}

	private void init(Notif notif, ICommand command, SpriteAssetID picto)
	{
		this.notif = notif;
		this.command = command;
		this.picto = picto;
	}	
	
	//================================================
	//
	//================================================
	private NotifDispatcher fcDispatcher
	{
		// This is read from MainScene.Scene on every access, so the scene must exist when Execute
		// dispatches.
		get { return MainScene.Scene; }
	}	
	
	
	//#################################################
	//
	//#################################################
	public ICommand Command
	{
	    get { return command; }
		set { command = value; }
	}
	
	public Notif Notif
	{
	    get { return this.notif; }
	    set { this.notif = value; }
	}	
	
	public SpriteAssetID Picto
	{
		get { return picto; }
		set { picto = value; }
	}
	
	//============================================================
	// ICommand
	//============================================================
	public bool Execute(Notif n)
	{
		// The command takes priority: when it is set, the stored notif is never dispatched and the
		// command's own result is returned.
		if (null != command)
            return command.Execute(n);
		if (notif != null)
		{
			// The incoming n is not used on this path; the stored notif is dispatched instead.
			fcDispatcher.DispatchNotif(notif);
			return true;
		}
		
		// When neither is set nothing happens, and false reports that.
		return false;
	}	
	
	public bool Cancel(Notif n)
	{
		// This always returns false; neither the command nor the notification is cancelled.
		return false;
	}	
}
}
