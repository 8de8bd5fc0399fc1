/*
 * Plays a frame-by-frame animation by switching the shape's AssetId through a list of frame IDs.
 * Play registers enterFrameHandler with the default scene's Framer. On each tick the handler
 * counts up to Exposition and then increments CurrentFrameIdx, whose setter wraps the index and
 * calls Play(idx) to show that frame. Without Loop, reaching the last frame stops playback,
 * dispatches COMPLETE, resets the index to 0 and, with AutoDestroy set, destroys the clip.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using UnityEngine;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.view.display
{
	public class MovieClip : Shape {

		//-------------------------------
		// vars
		//
		
		private	int									totalFrames;
		private bool								isPlaying;
		private int									currentFrameIdx;
		/// <summary>
		/// Last valid index, kept at frames.Count - 1 by the constructor and AddFrame.
		/// </summary>
		private	int									endFrameIdx;
		
		public bool									Loop = true;
		/// <summary>
		/// Number of ticks each frame stays on screen; a value of 1 or less advances on every tick.
		/// </summary>
		public int									Exposition = 1;
		private Spritesheet							currentSpritesheet;
		private List<string>						frames;
		private FrameData							currentFrame;
		private bool								framesChanged;
		private int									expositionCount;
		public bool									AutoDestroy;
		
		//-------------------------------
		// constructor
		//
		
		public MovieClip() {
			frames = new List<string>();
		}

		public MovieClip(string spriteId, int startIdx, int endIdx) {
			frames	= new List<string>();
			
			// Makes the range inclusive: ("run", 1, 3) yields run1, run2, run3.
			endIdx++;
			
			for(; startIdx<endIdx; startIdx++) {
				frames.Add(spriteId + startIdx);
			}
			
			endFrameIdx = frames.Count - 1;
			this.AssetId = frames[0];
		}
		
		//-------------------------------
		// public API
		//
		
		/// <summary>
		/// Méthode pour démarrer / redémarrer la lecture du MovieClip et ses frames.
		/// </summary>
		public void Play() {
			if(isPlaying) {
				return;
			}
			
			Play (0);
		}
		
		/// <summary>
		/// Sets the frame without a range check and registers the tick handler only when not yet
		/// playing. As a result, the CurrentFrameIdx setter, NextFrame and PrevFrame also start
		/// playback on a stopped clip.
		/// </summary>
		public void Play(int idx) {
			currentFrameIdx = idx;
			this.AssetId = frames[idx];
			
			if(!isPlaying) {
				Scene.DefaultScene.Framer.AddEnterFrameListener(this.enterFrameHandler);
				isPlaying	= true;
			}
		}
		
		/// <summary>
		/// Méthode pour arrêter la lecture du MovieClip et ses frames.
		/// </summary>
		public void Stop() {
			if(!isPlaying) {
				return;
			}

			Scene.DefaultScene.Framer.RemoveEnterFrameListener(this.enterFrameHandler);
			isPlaying						= false;
		}
		
		public void Stop(int idx) {
			currentFrameIdx				= idx;
			
			// Wraps by one step only: an index below 0 goes to the last frame and one past the end
			// goes to 0, so 7 on a five-frame clip gives 0.
			if(currentFrameIdx<0) {
				currentFrameIdx			= endFrameIdx;
			} else if(currentFrameIdx>endFrameIdx) {
				currentFrameIdx			= 0;
			}

			this.AssetId				= frames[ currentFrameIdx ];
			Stop();
		}
		
		/// <summary>
		/// Méthode pour passer à la frame suivante.
		/// </summary>
		public void NextFrame()  {
			CurrentFrameIdx++;
		}
		
		public void PrevFrame()  {
			CurrentFrameIdx--;
		}
		
		/// <summary>
		/// Ajoute une frame dans la liste des frames.
		/// Les frames doivent etre dans le meme répertoire que le sprite (spmovie.xml/png).
		/// </summary>
		public void AddFrame(string frameId) {
			var prevLength = frames.Count;
			frames.Add(frameId);
			
			// The first frame added becomes the displayed asset.
			if(prevLength == 0) {
				this.AssetId = frames[0];
			}
			
			endFrameIdx = frames.Count - 1;
			
		}

		//-------------------------------
		// event handler
		//
		
		private void enterFrameHandler(Notif nf) {
			if(!isPlaying) return;
			
			expositionCount++;

			if(expositionCount >= Exposition) {
				expositionCount = 0;
				
				if(!Loop) {
					if(currentFrameIdx < endFrameIdx) {
						CurrentFrameIdx++;
					} else {
						
						this.Stop();
						
						this.DispatchNotif(new Notif(Notif.COMPLETE));
						
						// Reset after COMPLETE without touching AssetId, so the last frame stays
						// shown and the next Play() starts at 0.
						currentFrameIdx = 0;
						
						if(AutoDestroy) {
							Destroy();
						}
						
					}
				} else {
					CurrentFrameIdx++;
				}
			}
		}
		
		//-------------------------------
		// clean up
		//
		
		public override void Destroy() {
			this.Stop ();
			// Removed again in case Stop returned early because isPlaying was already false.
			Scene.DefaultScene.Framer.RemoveEnterFrameListener(this.enterFrameHandler);
			
			base.Destroy ();
			
			frames = null;
			currentFrame = null;
			currentSpritesheet = null;
		}
		
		
		//-------------------------------
		// getter / setter
		//
		
		public int CurrentFrameIdx {
			get { return currentFrameIdx; }
			set {
				currentFrameIdx = value;
				if(currentFrameIdx<0) {
					currentFrameIdx = endFrameIdx;
				} else if(currentFrameIdx>endFrameIdx) {
					currentFrameIdx = 0;
				}
				
				Play(currentFrameIdx);
			}
		}
	}
}
