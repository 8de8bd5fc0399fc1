namespace com.nordevo.project.phonefight.model.care
{
using System;
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.time;

/// <summary>
/// A need runs a countdown (cd) that can only be extended. When it ends, ON_END is sent and the
/// need waits; unlocking with minutes saved during the lock restarts the countdown.
/// </summary>
public class CareNeed : NotifDispatcher, IDestroyable, IJsonable
{
	public enum Type { FEEDING, AFFECTION, FUN }
	
	public const string ON_END = "ON_CARE_NEED_END";
	public const string ON_LOCK = "ON_LOCK";
	public const string ON_TIME_ADDED = "ON_TIME_ADDED";
	
	/**	Date réelle de début	*/
	private DateTime startDate;
	/**	Durée initiale du besoin, non prenant en compte les retards éventuels de lancement	*/
	private TimeSpan duration;
	/**	Type de besoin	*/
	private Type type;
	/**	Minutes data in the need when this one was locked	*/
	private double minutesToAddAfterUnlock;
	
	/**	Countdown du compte à rebours restant, peut différer de la durée si locker retardé	*/
	private BasicCountdown cd;
	/// <summary>
	/// Only ever cleared in the shown code: initLocker destroys it and never creates one, so the
	/// locker branch of onEndCountdown is not reached from here.
	/// </summary>
	private BasicCountdown cdLocker;
	
	private bool isInit;
	private bool isLocked;
	
	//============================================================
	//
	//============================================================
	public CareNeed(Type type) 
	{
		this.type = type;
		
		// Rounded to the nearest second so the saved start date matches the live one.
		StartDate = DateUtils.NearestSecondUtcNow;
		Duration = TimeSpan.Zero;
	}
	
	//============================================================
	//
	//============================================================
	public CareNeed(String json) 
	{	
		// Fields come only from the JSON; Init must still be called to start the countdown.
		FromJson(json);
	}
	
	//============================================================
	//
	//============================================================
	public CareNeed(Hashtable ht) 
	{
		FromHashtable(ht);
	}
	
	//============================================================
	// IJsonable
	//============================================================
	
	private IStringToObject jsonParser
	{
		get { return MainScene.Scene.JsonParser; }
	}
	
	public string ToJson()
	{
		return jsonParser.EncodeHashtable(ToHashtable());
	}
	
	public bool FromJson(string json)
	{
		return FromHashtable(jsonParser.DecodeToHashtable(json));
	}
	
	public Hashtable ToHashtable() 
	{
		Hashtable ht = new Hashtable();
		ht.Add("startDate", NativeObjectsParsingHelper.FromDateTime(startDate));
		ht.Add("duration", NativeObjectsParsingHelper.FromTimeSpan(duration));
		ht.Add("type", type.ToString());
		ht.Add("minutesToAddAfterUnlock", minutesToAddAfterUnlock);
		
		return ht;
	}
	public bool FromHashtable(Hashtable ht) 
	{
		if (ht == null)
			return false;
		
		// Every key is cast without a check, so a missing or mistyped key throws instead of
		// returning false.
		startDate = NativeObjectsParsingHelper.ToDateTime((Hashtable) ht["startDate"]);
		duration = NativeObjectsParsingHelper.ToTimeSpan((Hashtable) ht["duration"]);
		
		string tmpType = (string) ht["type"];
		
		// An unknown type string leaves type unchanged, which after the JSON constructor is
		// FEEDING, the default enum value.
		if (tmpType == Type.FEEDING.ToString())
			type = Type.FEEDING;
		if (tmpType == Type.AFFECTION.ToString())
			type = Type.AFFECTION;
		if (tmpType == Type.FUN.ToString())
			type = Type.FUN;
		
		// The stored value must unbox as a double; a parser that yields an int or long here throws
		// InvalidCastException.
		minutesToAddAfterUnlock = (double) ht["minutesToAddAfterUnlock"];
		
		return true;
	}
	public string ToServerJson()
	{
		return ToJson();
	}
	
	//============================================================
	//	Initialisation du besoin
	//============================================================
	public void Init()
	{
		// Guards against a second call creating a second countdown and a duplicate listener.
		if (isInit)
			return;
		
		// si durée spécifiée, on lance le countdown
		if (!TimeSpan.Equals(TimeSpan.Zero, duration))
			initCountdown(-1);
		else
			initLocker(startDate);
		
		isInit = true;
	}
	
	/**	Minutes restantes. Permet d'ajouter des minutes	*/
	public double Minutes
	{
		get 
		{
			if (cd == null)
				return 0;
			
			return cd.GetRemaingTime().TotalMinutes;
		}
		set 
		{
			// Minutes can only grow. Setting a lower value is silently ignored and sends no
			// notification.
			if (value < Minutes) // impossible d'ajouter des minutes
				return;
			
			// Example: 4 minutes left, set to 10, so 6 minutes are added.
			double minutesAdded = value - Minutes;
			
			// While locked, the added minutes are stored and applied when the lock is released.
			if (isLocked)
				minutesToAddAfterUnlock += minutesAdded;
			else 
				initCountdown(minutesAdded);
			
				
			// Sent both when the minutes are applied and when they are only stored.
			DispatchNotif(new Notif(ON_TIME_ADDED));
		}
	}
	
	/**	vrai si besoin locké	*/
	public bool IsLocked 
	{
		get { return isLocked; }	
		set 
		{
			// Setting true is ignored; only the countdown ending can lock the need.
			if (value)
				return;
			
			if (!isLocked)
				return;

			isLocked = false;
			
			if (minutesToAddAfterUnlock > 0)
			{
				initCountdown(minutesToAddAfterUnlock);
				// Reset after use so the stored minutes are applied only once.
				minutesToAddAfterUnlock = 0;
			}
			else
			{
				initLocker(DateUtils.NearestSecondUtcNow);
			}
		}	
	}
	
	/**	Retourne le temps restant réel sur le besoin 	*/
	public TimeSpan GetRealRemainingTime()
	{
		if (cd == null)
			return TimeSpan.Zero;
		
		return cd.GetRemaingTime();
	}

	/**	Retourne le temps restant potentiel sur le besoin 	*/
	public TimeSpan GetPotentialRemainingTime()
	{
		// While no countdown runs, this reports the minutes that will apply on unlock.
		if (cd == null)
			return TimeSpan.FromMinutes(minutesToAddAfterUnlock);
		
		return cd.GetRemaingTime();
	}
	
	//============================================================
	//	Accesseurs
	//============================================================
	
	/** Durée initiale du besoin */
	public TimeSpan Duration 
	{
		get { return duration; }
		set { duration = value; }
	}	
	/** Date de début */
	public DateTime StartDate 
	{
		get { return startDate; }
		set { startDate = value; }
	}

	/** type de besoin */
	public Type NeedType
	{
		get { return type; }	
		set { type = value; }
	}	
	
	//============================================================
	//	Gestion du countdown
	//============================================================
	private void onEndCountdown(Notif n)
	{
		// Both countdowns share this handler, so the sender tells which one ended.
		if (n.Target == cd)
		{
			// The finished countdown is cleared first, so Minutes reads 0 when ON_END listeners
			// run.
			destroyCountdown();
			
			initLocker(DateUtils.NearestSecondUtcNow);
			
			DispatchNotif(new Notif(ON_END));
		}
		else  // c'est le locker
		{
			destroyLocker();
			isLocked = true;
			
			DispatchNotif(new Notif(ON_LOCK));
		}
	}	
	
	/** initialise le countdown	avec éventuellement des minutes à ajouter
	 * @param minutesAdded valeur en minute à ajouter au countdown lancé
	 */
	private void initCountdown(double minutesAdded)
	{	
		destroyLocker();
		
		// si il n'y a pas de minute rajoutée : on part du principe que l'on repart de zéro
		DateTime tmpStartDate = minutesAdded > 0 ? DateUtils.NearestSecondUtcNow : startDate;
		TimeSpan tmpDuration = minutesAdded > 0 ? TimeSpan.FromMinutes(minutesAdded) : duration;
		
		// le compte à rebours est encore en cours, on ajoute la durée restante du CD à celle du nouveau (prolongation)
		if (cd!= null && !TimeSpan.Equals(TimeSpan.Zero, cd.GetRemaingTime()) && minutesAdded > 0)
		{
			// Extension keeps the original start and adds to the full duration. Example: a 10 min
			// countdown with 4 min left, plus 6, becomes 16 min from the old start, so 10 min
			// remain.
			tmpStartDate = startDate;
			
			tmpDuration = tmpDuration.Add(cd.GetDuration());
		}
		
		// Destroyed only after its duration has been read for the extension.
		destroyCountdown();
		
		startDate = tmpStartDate;
		duration = tmpDuration;
		
		cd = new BasicCountdown(startDate,  duration);
		cd.AddNotifListener("onEndCountdown", new NotifHandler(onEndCountdown));
	}	
	
	private void destroyCountdown()
	{
		if (cd == null)
			return;
		
		// Uses a new delegate over the same method; it is equal to the one registered, so removal
		// matches.
		cd.RemoveNotifListener("onEndCountdown", new NotifHandler(onEndCountdown));		
		cd.Destroy();
		cd = null;
	}	
	
	//============================================================
	//	Gestion du locker
	//============================================================
	/** initialisation du locker */
	private void initLocker(DateTime sd) 
	{
		destroyLocker();
	}
	
	private void destroyLocker() 
	{
		if (cdLocker == null)
			return;
		
		cdLocker.RemoveNotifListener("onEndCountdown", new NotifHandler(onEndCountdown));
		cdLocker.Destroy();
		cdLocker = null;
	}	
	
	//============================================================
	// IDestroyable
	//============================================================
	public override void Destroy()
	{
		destroyCountdown();
		destroyLocker();
		
		base.Destroy();
	}	
}
}
