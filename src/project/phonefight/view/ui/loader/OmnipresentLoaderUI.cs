/*
 * Screen-blocking loader driven by named activators: each ActivateFor call increments a per-ID
 * count and queues a UTC timestamp, and the dark cover with its spinning animation stays up until
 * every count is back to zero. A one-second timer runs while any timestamps are queued; each tick
 * defers to the next frame, where any ID whose oldest activation exceeds
 * MaxLoaderDisplayTimeSeconds loses one activation, so an ID that is never deactivated cannot keep
 * the screen blocked indefinitely. Activate locks the scene view, and DesactivateFor unlocks it
 * for each known ID it decrements.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.loader
{
  public class OmnipresentLoaderUI : MobiMasterUI
  {
    protected ColorMaterial coverScreenMaterial;
    protected Shape coverScreen;

    /// <summary>
    /// Reference count per activator ID; an ID is removed when its count drops to 0. For example,
    /// ActivateFor("a") twice then DesactivateFor("a") once leaves "a" at 1 with the cover still
    /// shown.
    /// </summary>
    protected Dictionary<string, int> activatorsDictionary;
    /// <summary>
    /// Per-ID queue of activation times, oldest first; DesactivateFor removes the oldest, and the
    /// timeout check looks only at element 0.
    /// </summary>
    protected Dictionary<string, List<DateNotif>> activationsDates;

    protected MiniLoaderAnim loaderAnim;


    public OmnipresentLoaderUI()
    {
      ForcedZValue = ZSortLevel.OMNIPRESENT_LOADER_LEVEL;

      activatorsDictionary = new Dictionary<string, int>();
      activationsDates = new Dictionary<string, List<DateNotif>>();

      timerHandler = new System.Timers.ElapsedEventHandler( this.onTimer );
      timer = new System.Timers.Timer( 1000 );
      timer.Elapsed += timerHandler;
    }


    public override void InitializeUI ()
    {
      base.InitializeUI();

      coverScreenMaterial = ColorMaterialManager.GetInstance().GetMaterial( Color.black );
      coverScreen = Pools.Shape.Create( coverScreenMaterial, MainScene.WIDTH, MainScene.HEIGHT );
      // Made interactive so the cover itself receives touches while it dims the screen at 75%
      // opacity.
      coverScreen.Interactive = true;
      coverScreen.Alpha = 0.75f;

      loaderAnim = new MiniLoaderAnim();
      loaderAnim.Stop();
      UDisplay.align( loaderAnim, coverScreen, DisplayAlign.Center );
    }


    private void onTimer( System.Object source, ElapsedEventArgs e )
    {
      // System.Timers raises Elapsed on a thread-pool thread, so the check is handed to the framer
      // to run on a later frame instead of inside the timer callback.
      MainScene.Scene.Framer.DeferCallForNextFrame( this.onTimerDefered );
    }

    private void onTimerDefered ( Notif n )
    {
      DateTime now = DateTime.UtcNow;
      
      List<string> keysToRemove = new List<string>();
      
      DateTime theDate;
      TimeSpan diff;
      double safeMaxLoadingTimeSeconds = MainScene.Scene.DbManager.GameSettings.GetDouble( "MaxLoaderDisplayTimeSeconds" );
      // A missing or non-positive setting falls back to 30 seconds.
      if ( safeMaxLoadingTimeSeconds <= 0 )
      {
        safeMaxLoadingTimeSeconds = /*EXAGERATED*/30;
      }
      foreach ( KeyValuePair<string, List<DateNotif>> keyValuePair in activationsDates )
      {
        if ( keyValuePair.Value.Count > 0 )
        {
          theDate = keyValuePair.Value[0].TheDate;
          diff = now.Subtract( theDate );
          if ( diff.TotalSeconds > safeMaxLoadingTimeSeconds )
          {
            // Keys are collected first because DesactivateFor can remove entries from
            // activationsDates during the loop. For example, with the 30 s limit, an ID activated
            // 31 s ago is deactivated once on this tick.
            keysToRemove.Add( keyValuePair.Key );
          }
        }
      }
      
      foreach ( string key in keysToRemove )
      {
        DesactivateFor( key );
      }
    }
    

    public void ActivateFor ( string activatorID )
    {
      if ( this.activatorsDictionary.ContainsKey( activatorID ) )
      {
        activatorsDictionary[activatorID]++;
      }
      else
      {
        activatorsDictionary.Add( activatorID, 1 );
      }

      // Captured before the add, so the timer starts only when going from no pending activations
      // to one.
      bool isEmpty = ( this.activationsDates.Count <= 0 );
      if ( this.activationsDates.ContainsKey( activatorID ) )
      {
        this.activationsDates[activatorID].Add( new DateNotif( activatorID, false, DateTime.UtcNow ) );
      }
      else
      {
        this.activationsDates.Add( activatorID, new List<DateNotif>(){new DateNotif( activatorID, false, DateTime.UtcNow )} );
      }

      if ( isEmpty )
      {
        timer.Start();
      }

      if ( this.activatorsDictionary.Count > 0 )
        this.Activate();
    }


    public void DesactivateFor ( string activatorID )
    {
      if ( this.activatorsDictionary.ContainsKey( activatorID ) )
      {
        MainScene.Scene.LockView( false );
        
        activatorsDictionary[activatorID]--;
        if ( activatorsDictionary[activatorID] <= 0 )
          activatorsDictionary.Remove( activatorID );
      }

      if ( this.activationsDates.ContainsKey( activatorID ) )
      {
        List<DateNotif> myCollection = this.activationsDates[activatorID];
        if ( myCollection.Count > 0 )
        {
          myCollection.RemoveAt( 0 );
        }
        if ( myCollection.Count == 0 )
        {
          this.activationsDates.Remove( activatorID );
        }
      }

      // The timer stops once no activation dates remain and restarts on the next ActivateFor.
      if ( this.activationsDates.Count <= 0 )
      {
        timer.Stop();
      }
      
      if ( this.activatorsDictionary.Count == 0 )
        this.Desactivate();
    }

    
    private void Activate ()
    {
      MainScene.Scene.LockView(true);
      
      AddChild( coverScreen );
      AddChild( loaderAnim );
      
      loaderAnim.Play();
    }
    
    
    private void Desactivate ()
    {
      RemoveChild( coverScreen );
      RemoveChild( loaderAnim );
      
      loaderAnim.Stop();
    }
    
    public override void Destroy ()
    {
      coverScreen.Destroy();
      loaderAnim.Destroy();

      timer.Elapsed -= timerHandler;
      timer.Stop(); // libre le timer ici meme si deja libere
      timer.Dispose(); // libre le timer si ce n'etait pas deja fait
      
      base.Destroy();
    }

    private Timer timer;
    private ElapsedEventHandler timerHandler;
  }
}
