/*
 * Creates one Coroutiner per listed CoroutinerChannel, each from main.InstanciateCoroutiner and
 * named from the scene id and the channel. It forwards stack and unstack calls to the coroutiner
 * of the given channel. Routines on different channels run side by side, while each channel runs
 * one at a time.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.model;

namespace com.nordevo.fw.unity.coroutine
{
	public class CoroutinerFactory : AbstractModel
	{
		public const string CoroutinerFactoryActorID = "CoroutineFactory";
		
		private BasicMain main;
		private Dictionary<CoroutinerChannel, Coroutiner> dCoroutinersByChannel = new Dictionary<CoroutinerChannel, Coroutiner>();
		
		public CoroutinerFactory(string sceneID, BasicMain main) : base(CoroutinerFactoryActorID, sceneID)
		{
			this.main = main;
			
			initChannel(CoroutinerChannel.AssetsManager);
			initChannel(CoroutinerChannel.DistantFilesAvailabler);
			initChannel(CoroutinerChannel.ReachabilityChecker);
			initChannel(CoroutinerChannel.ServerCaller);
		}
		
		private void initChannel(CoroutinerChannel channel) {
			Coroutiner coroutiner = main.InstanciateCoroutiner();
			coroutiner.Id = Scene.SceneID + "_" + channel.ToString();
			dCoroutinersByChannel.Add(channel, coroutiner);
		}
		
		public Coroutiner GetCoroutiner(CoroutinerChannel channel) {
			Coroutiner c = null;
			// A channel not set up in the constructor gives null here, and StackCoroutine and
			// UnstackCoroutine then call through that null.
			dCoroutinersByChannel.TryGetValue(channel, out c);
			return c;
		}
		
		public string StackCoroutine(RoutinePrio routine, CoroutinerChannel channel) {
			Coroutiner c = GetCoroutiner(channel);
			return c.StackCoroutine( routine );
		}
		
		public bool UnstackCoroutine(string stackedCoroutineId, CoroutinerChannel channel) {
			Coroutiner c = GetCoroutiner(channel);
			return c.UnstackCoroutine( stackedCoroutineId );
		}
		
		
	}
}
