/*
 * Posts a JSON-encoded Hashtable to a URI through Unity's WWW and reports the outcome as an
 * AsyncActionNotif: "complete" with the decoded table in Result, or "error" carrying an Error.
 * Call stacks the load coroutine on the scene's ServerCaller channel. load polls each frame until
 * the request finishes or timeoutSec of frame time passes, then decodes and dispatches. The static
 * compressed-key lists are shared by every instance. CancelLoad and Destroy stop the coroutine and
 * turn a still-pending call into an error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.service
{
	public class SimpleJsonAsyncCall : NotifDispatcher, IDestroyable
	{	
		private string requestUri;
		/// <summary>
		/// Set by Call and cleared once a response is handled or on CancelLoad, which reports an
		/// error only while it is set.
		/// </summary>
		private bool isLoading;
		private bool isLoaded;
		private WWW www;
		private UTF8Encoding encoding = new UTF8Encoding();
		private string coroutineId;
		/// <summary>
		/// True while load polls; CancelLoad disposes the request only when it is false.
		/// </summary>
		private bool isCoroutining;
		private bool isDestroyed;
		private float timeoutSec = 10f;

        /// <summary>
        /// Static, so keys added through AddCompressedJsonKeyIn or AddCompressedJsonKeyOut apply to
        /// every call in the process.
        /// </summary>
        private static List<string> CompressedJsonKeysIn = new List<string>();
        private static List<string> CompressedJsonKeysOut = new List<string>() { "response" };

		#region Constructor
		
		/// <summary>
		///  Set requestUri instance variable and post data
		/// </summary>
		/// <param name="requestUri"> URL used to perform the request</param>
		public SimpleJsonAsyncCall(string requestUri)
		{
			// Goes through the setter, which also logs the URI.
			this.__________________________uri = requestUri;
		}
		#endregion
		
		#region Getters- Setters
		
		public string __________________________uri 
		{
			set {
				this.requestUri = value;
				DebugMM.BEN.LogWarning("URL CALLS = "+requestUri);
			}
		}
		
		
		
		#endregion
		
		#region IEnumerators

		private IEnumerator load(Hashtable jsonParam) 
		{ 
			isCoroutining = true;
			
			// encode C# object into a json string
			string postData = StringToObjectFactory.DefaultJsonParser.EncodeHashtable(jsonParam);
			DebugFW.LOG("IN = "+postData);
			
			// encode string into a binary data
			byte[] data = encoding.GetBytes(postData);
			
			// add header form data			
			Hashtable headers = new Hashtable();
			headers.Add("Content-Type", "application/json"); 
			
			// Sums Time.deltaTime, so the timeout counts frame time: at 60 fps a 10 s timeout
			// allows about 600 polls. SetTimeout during the wait still applies because the field
			// is read every frame.
			float timeCur = 0;
			
			www = new WWW( requestUri, data, headers );
			
			while (!www.isDone && timeCur <= timeoutSec) 
			{
				timeCur += Time.deltaTime;
				
				yield return null;
			} 
			
			isCoroutining = false;
					
			// A timeout with no WWW error reports TIME OUT !!; a destroyed caller goes through
			// CancelLoad instead of being notified.
			if (www.error != null || timeCur > timeoutSec)
			{
				DebugFW.ERROR("SimpleJsonAsyncCall.load :: www ERROR ! = "+www.error);
				
				if(isDestroyed)
				{
					CancelLoad();
					yield break;
				}
				else
				{
					AsyncActionNotif ntf = new AsyncActionNotif("error");
					ntf.Error = new Error(www.error != null ? www.error : "TIME OUT !!");
					this.DispatchNotif(ntf);
					yield break;
				}
			} 
			else
			{
				if(isDestroyed)
				{
					CancelLoad();
				}
				else
				{
					// Cleared before parsing so a later CancelLoad reports no second outcome.
					isLoading = false;
					isLoaded = true;
					
					// An empty or unparsable body, a non-bool compressed flag, or an exception
					// thrown by a complete listener inside DispatchNotif all end in an error
					// notification.
					try 
					{
						// json result is a string contained into the hosted webserver : example : index.html (content ==> "{id:357, status:"ok"}" )
						if(www.text != null && www.text.Length > 0)			
						{
							// use the JSON plugin to decode the string into an object
							DebugFW.LOG("OUT = "+www.text);
							Hashtable htRes = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(www.text);

							// testing the hashtable
							if(htRes != null && htRes.Count > 0)
							{
								AsyncActionNotif ntf = new AsyncActionNotif("complete");
                                // Each out key present is replaced in place by the object decoded
                                // from its uncompressed string.
                                if (htRes.Contains("compressed") && (bool)htRes["compressed"])
                                {
                                    if (CompressedJsonKeysOut != null)
                                    {
                                        foreach (string compressedKey in CompressedJsonKeysOut)
                                        {
                                            if (htRes.ContainsKey(compressedKey))
                                            {
                                                string sObj = StringUtils.Uncompress((string)htRes[compressedKey]);
                                                DebugFW.LOG("OUT (decoded "+compressedKey+") = " + sObj);
                                                htRes[compressedKey] = StringToObjectFactory.DefaultJsonParser.Decode(sObj);
                                            }
                                        }
                                    }
                                }
								ntf.Result = htRes;
								this.DispatchNotif(ntf);
							}
							else
							{
								throw new System.Exception("SimpleJsonAsyncCall.load :: Json answer invalid !");
							}
						}
						else
						{
							throw new System.Exception("SimpleJsonAsyncCall.load :: Json answer empty !");
						}
					} 
					catch (System.Exception exc) 
					{
						//json transformation failed
						AsyncActionNotif ntf = new AsyncActionNotif("error");
						ntf.Error = new Error(exc.ToString());
						this.DispatchNotif(ntf);
					}
				}
				yield break;
			}
		}
		#endregion
		
		#region compressed keys
        /**
         * Add a json key, in or out, associated to a value, which should be compressed P
         * b(key:string, value:any), where value can be encoded to json
         */
        public static void AddCompressedJsonKeyIn(string jsonKey)
        {
            // Null and duplicate keys are ignored; the out list below follows the same rules.
            if (jsonKey == null)
            {
                return;
            }
            if (CompressedJsonKeysIn.Contains(jsonKey))
            {
                return;
            }
            CompressedJsonKeysIn.Add(jsonKey);
        }

        public static void AddCompressedJsonKeyOut(string jsonKey)
        {
            if (jsonKey == null)
            {
                return;
            }
            if (CompressedJsonKeysOut.Contains(jsonKey))
            {
                return;
            }
            CompressedJsonKeysOut.Add(jsonKey);
        }

        public Hashtable CompressIfNeeded(Hashtable jsonParam)
        {
            if (CompressedJsonKeysIn != null)
            {
                foreach (string key in CompressedJsonKeysIn)
                {
                    // ArrayList values are encoded as a JSON array; any other value is cast to
                    // Hashtable, which throws for other types. The string is compressed in place
                    // and "compressed": true is added once. The caller's table is changed and
                    // returned.
                    if (jsonParam.ContainsKey(key))
                    {
                        string sObj = (jsonParam[key] is ArrayList ?
                                       StringToObjectFactory.DefaultJsonParser.EncodeArrayList((ArrayList)jsonParam[key]) :
                                       StringToObjectFactory.DefaultJsonParser.EncodeHashtable((Hashtable)jsonParam[key]));
                        DebugFW.LOG("IN (decoded " + key + ") = " + sObj);
                        jsonParam[key] = StringUtils.Compress(sObj);

                        if (!jsonParam.ContainsKey("compressed"))
                        {
                            jsonParam.Add("compressed", true);
                        }
                    }
                }
            }

            return jsonParam;
        }
		#endregion
		
		#region Public functions
		
		public void Call(Hashtable jsonParam, float timeoutSec)
		{			
			isLoading = true;
			isLoaded = false;
			this.timeoutSec = timeoutSec;

			// The id is kept so CancelLoad can unstack this routine.
			coroutineId = Scene.DefaultScene.CoroutinerFactory.StackCoroutine( new RoutinePrio( load(jsonParam), Priority.HIGH ), CoroutinerChannel.ServerCaller );
		}
		
		public void SetTimeout( float timeoutSec )
		{
			this.timeoutSec = timeoutSec;
		}

		public void CancelLoad()
		{	
			// remove the routine in the Scene coroutiner which handles the loading call and callback
			Scene.DefaultScene.CoroutinerFactory.UnstackCoroutine( coroutineId, CoroutinerChannel.ServerCaller );
			
			// While load is still polling, the request is left undisposed.
			if ( !isCoroutining && www != null )
			{
				try {
					www.Dispose();
				}
				catch( System.Exception )
				{
				}				
			}

			// For example, CancelLoad mid-request dispatches one error with an empty Error, then
			// clears isLoading.
			if ( isLoading )
			{
				AsyncActionNotif ntf = new AsyncActionNotif("error");
				ntf.Error = new Error(); // arbitrary error for user deconnection
				DispatchNotif(ntf);
			}

			
			isLoading = false;
		}
		
		#endregion

		#region IDestroyable impl
		public override void Destroy()
		{
			// Runs before base.Destroy, which empties the listener tables unless a pool vetoes it,
			// so a pending call's error still reaches listeners. isDestroyed is set afterwards.
			CancelLoad();
			
			base.Destroy();
			
			isDestroyed = true;
		}
		#endregion
	}
}
