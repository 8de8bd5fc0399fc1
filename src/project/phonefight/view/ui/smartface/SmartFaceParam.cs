/*
 * Describes one smart face popup: its message lines, face animation, image and sound sources, and
 * the three hooks (open, OK touch, close touch), each of which can be a JSON action string, a
 * Notif or a callback. Defaults come from initValues, which every constructor runs before any
 * parsing, so keys missing from the input keep their defaults. ToHashtable and FromHashtable
 * convert the data fields to and from a nested Hashtable. JSON hook strings are stored in decoded
 * form inside that table and re-encoded on the way back. Notif and callback hooks are never put
 * into the table, so they do not survive a round trip.
 */
using System ;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;


namespace com.nordevo.project.phonefight.view.ui.smartface
{
	public class SmartFaceParam : MMUIParam 
	{
		/// <summary>
		/// Accepted values for Enunciator; initValues sets ENUNCIATOR_PHONE as the default.
		/// </summary>
		public const string ENUNCIATOR_PHONE = "phone" ;
		public const string ENUNCIATOR_OTHER = "other" ;
		public const string ENUNCIATOR_NONE = "none" ;
		
		
		protected string smartFaceID ;
		protected List<string> messages ;
		protected bool isClosable ;
		protected string closeTouchJson ;
		protected string okTouchJson ;
		protected string openJson ;
		
		protected Notif closeTouchNotif ;
		protected Notif okTouchNotif ;
		protected Notif openNotif ;
		protected Action closeTouchAction ;
		protected Action okTouchAction ;
		protected Action openAction ;
		protected string okTouchText ;
		protected string imgDistantURL ;
		protected SpriteAssetID imgLocalSpriteAssetID ;
		protected string soundAssetURL ;
		protected string soundLocalAssetID ;
		protected string faceAnimID ;
		protected string enunciator ;
		protected bool needConnection ;
		protected int priorityScore ;
		/// <summary>
		/// DateTime.MaxValue means no expiry. ToHashtable leaves the key out in that case.
		/// </summary>
		protected DateTime expirationDate ;
		protected bool hasToStayOpen ;
		protected bool isHighPriority ;
		/// <summary>
		/// Both sizes start at -1 and are not part of ToHashtable or FromHashtable.
		/// </summary>
		protected float forcedWidth = -1 ;
		protected float forcedHeight = -1 ;

		
		
		public SmartFaceParam ( ) 
		{
			initValues ( ) ;
		}
		
		
		/// <summary>
		/// The string overload hands the text to FromJson, which is declared outside this file.
		/// </summary>
		public SmartFaceParam ( string jsParam ) 
		{
			initValues ( ) ;
			FromJson ( jsParam ) ;
		}
		
		
		public SmartFaceParam ( Hashtable jsParam ) 
		{
			initValues ( ) ;
			FromHashtable ( jsParam ) ;
		}
		
		/// <summary>
		/// Virtual so that subclasses can change the defaults. Any later parse or property write
		/// overrides these values.
		/// </summary>
		public virtual void initValues ( ) 
		{
			uiParamName = "SmartFaceParam" ;
			
			messages = new List<string> ( ) ;
			isClosable = true ;
			enunciator = ENUNCIATOR_PHONE ;
			
			needConnection = false ;
			priorityScore = 0 ;
			expirationDate = DateTime.MaxValue ;
			
			hasToStayOpen = false ;
			isHighPriority = false ;
		}
		
		public bool HasToStayOpen 
		{
			set {this.hasToStayOpen = value ; }
			get {return hasToStayOpen ;}
		}

		public bool HasImg 
		{
			// True when either the local sprite or the remote URL is set. Nothing here checks
			// whether the asset can actually be loaded.
			get {return imgLocalSpriteAssetID != null || imgDistantURL != null ;}
		}
		
		
		public bool HasMessage 
		{
			get {return messages.Count > 0 ;}
		}
		
		
		/// <summary>
		/// Setting only OkTouchText is enough to count as an action, even if no JSON, Notif or
		/// callback is attached.
		/// </summary>
		public bool HasAction 
		{
			get {return OkTouchJson != null || OkTouchNotif != null || OkTouchAction != null || OkTouchText != null; }
		}

		
		
		public bool HasCloseAction 
		{
			// Only the JSON and Notif forms are checked here; CloseTouchAction is not consulted.
			get {return CloseTouchJson != null || CloseTouchNotif != null; }
		}
		
		
		public bool HasOpenAction 
		{
			get {return OpenJson != null || OpenNotif != null || OpenAction != null; }
		}

		
		public bool IsClosable 
		{
			set {this.isClosable = value ; }
			get {return isClosable ;}
		}
		
		
		public bool IsHighPriority 
		{
			set {this.isHighPriority = value ; }
			get {return isHighPriority ;}
		}
		
		
		public string CloseTouchJson {
			set {this.closeTouchJson = value ; }
			get {return closeTouchJson ;}
		}
		
		
		public string OkTouchJson {
			set {this.okTouchJson = value ; }
			get {return okTouchJson ;}
		}
		
		
		public string OpenJson {
			set {this.openJson = value ; }
			get {return openJson ;}
		}
		
		
		public Notif CloseTouchNotif {
			set {this.closeTouchNotif = value ; }
			get {return closeTouchNotif ;}
		}
		
		
		public Notif OkTouchNotif {
			set {this.okTouchNotif = value ; }
			get {return okTouchNotif ;}
		}
		
		
		public Notif OpenNotif {
			set {this.openNotif = value ; }
			get {return openNotif ;}
		}
		
		
		
		public Action CloseTouchAction {
			set {this.closeTouchAction = value ; }
			get {return closeTouchAction ;}
		}
		
		
		public Action OkTouchAction {
			set {this.okTouchAction = value ; }
			get {return okTouchAction ;}
		}
		
		
		public Action OpenAction {
			set {this.openAction = value ; }
			get {return openAction ;}
		}
		
		
		public string OkTouchText {
			set { okTouchText = value; }
			get { return okTouchText; }
		}

		
		public List<string> Messages {
			set {this.messages = value ; }
			get {return messages ;}
		}
		
		
		public string Message {
			// Assigning to Message appends a line rather than replacing the list. For example, two
			// writes, "a" then "b", give Messages ["a","b"], and the getter returns "a".
			set {this.messages.Add ( value ) ; }
			get {return messages.Count > 0 ? messages [0] : null ;}
		}
		
		
		public string ImgDistantURL {
			set {
				this.imgDistantURL = value ;
				// A non-null URL turns NeedConnection on, while null leaves it unchanged. Clearing
				// the URL therefore never turns the flag back off.
				if (imgDistantURL != null) NeedConnection = true;
			}
			get {return imgDistantURL ;}
		}
		
		
		public SpriteAssetID ImgLocalSpriteAssetID {
			set {this.imgLocalSpriteAssetID = value ; }
			get {return imgLocalSpriteAssetID ;}
		}
		
		
		public string SoundAssetURL {
			set {
				this.soundAssetURL = value ;
				if (soundAssetURL != null) NeedConnection = true;
			}
			get {return soundAssetURL ;}
		}
		
		
		public string SoundLocalAssetID {
			set {this.soundLocalAssetID = value ; }
			get {return soundLocalAssetID ;}
		}
		
		
		public string FaceAnimID {
			set {this.faceAnimID = value ; }
			get {return faceAnimID ;}
		}
		
		
		public string Enunciator {
			// Null is ignored, so a missing "Enunciator" key in FromHashtable keeps the current
			// value, "phone" by default.
			set {if (value != null)	this.enunciator = value ; }
			get {return enunciator ;}
		}

		
		public bool NeedConnection {
			set {this.needConnection = value ; }
			get {return needConnection ;}
		}
		
		
		public int PriorityScore {
			set {this.priorityScore = value ; }
			get {return priorityScore ;}
		}
		
		
		public DateTime ExpirationDate {
			set {this.expirationDate = value ; }
			get {return expirationDate ;}
		}
		
		
		public string SmartFaceID {
			set {this.smartFaceID = value ; }
			get {return smartFaceID ;}
		}

		public float ForcedHeight 
		{
			get {return forcedHeight;}
			set {forcedHeight = value;}
		}
		
		public float ForcedWidth 
		{
			get {return forcedWidth;}
			set {forcedWidth = value;}
		}
		
		
		override public Hashtable ToHashtable ( ) 
		{
			// SmartFaceID, FaceAnimID and the asset keys are written only when non-null.
			// Enunciator, NeedConnection, PriorityScore, OkTouchText, IsClosable and
			// IsHighPriority are always written; OkTouchText may be written as a null value.
			Hashtable ht = new Hashtable ( ) ;
			
			if ( SmartFaceID != null) ht.Add ( "SmartFaceID", SmartFaceID ) ;
			ht.Add ( "Enunciator", Enunciator ) ;
			if ( FaceAnimID != null) ht.Add ( "FaceAnimID", FaceAnimID ) ;
			ht.Add ( "NeedConnection", NeedConnection ) ;
			ht.Add ( "PriorityScore", PriorityScore ) ;
			if ( ExpirationDate != DateTime.MaxValue ) ht.Add ( "ExpirationDate", NativeObjectsParsingHelper.FromDateTime(ExpirationDate)) ;
			// The list is copied into an ArrayList, which is the same type that FromHashtable
			// casts it back from.
			if ( Messages != null) ht.Add ( "Messages", new ArrayList ( Messages.ToArray() ) ) ;
			if ( ImgDistantURL != null) ht.Add ( "ImgDistantURL", ImgDistantURL ) ;
			if ( SoundAssetURL != null) ht.Add ( "SoundAssetURL", SoundAssetURL ) ;
			if ( SoundLocalAssetID != null) ht.Add ( "SoundLocalAssetID", SoundLocalAssetID ) ;
			if ( ImgLocalSpriteAssetID != null) ht.Add ( "ImgLocalSpriteAssetID", ImgLocalSpriteAssetID.ToHashtable() ) ;
			ht.Add ( "OkTouchText", OkTouchText ) ;
			ht.Add ( "IsClosable", IsClosable ) ;
			ht.Add ( "IsHighPriority", IsHighPriority ) ;
			
			// Each JSON hook is decoded into a Hashtable, so the whole param serialises as one
			// tree instead of holding JSON text inside JSON.
			if ( OkTouchJson != null ) ht.Add ( "OkTouchJson", jsonParser.DecodeToHashtable( OkTouchJson ) ) ;
			if ( CloseTouchJson != null) ht.Add ( "CloseTouchJson", jsonParser.DecodeToHashtable( CloseTouchJson ) ) ;
			if ( OpenJson != null) ht.Add ( "OpenJson", jsonParser.DecodeToHashtable( OpenJson ) ) ;

			return ht ;
		}
	
		
		override public bool FromHashtable ( Hashtable ht ) 
		{
			// Returns false only for a null table. Missing keys are skipped, but a value of the
			// wrong type throws an InvalidCastException.
			if ( ht == null) return false ;
			
			// These two keys are assigned without a null check, so if they are missing they reset
			// SmartFaceID and OkTouchText to null.
			SmartFaceID = (string)ht[ "SmartFaceID"] ;
			Enunciator = (string)ht[ "Enunciator"] ;
			// NeedConnection is read before ImgDistantURL and SoundAssetURL. If the table says
			// false but holds an image URL, the URL setter at the image step sets the flag back to
			// true.
			if(ht[ "NeedConnection"] != null) NeedConnection = (bool)ht[ "NeedConnection"];
			// Convert.ToInt32 accepts whatever numeric type the parser produced. For example, a
			// double 3.0 becomes 3, which a plain (int) cast on a boxed double would reject.
			if(ht[ "PriorityScore"] != null) PriorityScore =  Convert.ToInt32( ht[ "PriorityScore"]);
			if(ht[ "ExpirationDate"] != null) ExpirationDate = NativeObjectsParsingHelper.ToDateTime((Hashtable)ht[ "ExpirationDate"]);
			
			if(ht[ "FaceAnimID"] != null)
			{
				string str = (string)ht[ "FaceAnimID"] ;
				// All spaces are removed, so "smile 1" is stored as "smile1".
				str = str.Replace(" ", String.Empty);
				FaceAnimID = str ;
			}
			
			// Replaces the whole list built by initValues instead of adding to it.
			if(ht[ "Messages"] != null) Messages = ((ArrayList)ht[ "Messages"]).ToList<string>();
			if(ht[ "ImgDistantURL"] != null) ImgDistantURL = (string)ht[ "ImgDistantURL"] ;
			if(ht[ "ImgLocalSpriteAssetID"] != null) ImgLocalSpriteAssetID = new SpriteAssetID((Hashtable)ht[ "ImgLocalSpriteAssetID"]) ;
			if(ht[ "SoundAssetURL"] != null) SoundAssetURL = (string)ht[ "SoundAssetURL"] ;
			if(ht[ "SoundLocalAssetID"] != null) SoundLocalAssetID = (string)ht[ "SoundLocalAssetID"] ;
			OkTouchText = (string)ht[ "OkTouchText"] ;
			if(ht[ "IsClosable"] != null) IsClosable = (bool)ht[ "IsClosable"];
			if(ht[ "IsHighPriority"] != null) IsHighPriority = (bool)ht[ "IsHighPriority"];
			
			// Re-encodes the nested Hashtable back into the string form that ToHashtable decoded.
			if(ht[ "OkTouchJson"] != null) OkTouchJson = jsonParser.EncodeHashtable((Hashtable)ht[ "OkTouchJson"]);
			if(ht[ "CloseTouchJson"] != null) CloseTouchJson = jsonParser.EncodeHashtable((Hashtable)ht[ "CloseTouchJson"]);
			if(ht[ "OpenJson"] != null) OpenJson = jsonParser.EncodeHashtable((Hashtable)ht[ "OpenJson"]);

			return true ;
		}
		
		/// <summary>
		/// Inside this class, Action refers to this parameterless delegate and not to
		/// System.Action; this is the type the three callback properties use.
		/// </summary>
		public delegate void Action ( ) ;
	}
}
