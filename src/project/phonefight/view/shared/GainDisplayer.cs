/*
 * Shows a gain as a label and a picto side by side. The Gain, Name and Icon setters each add or
 * remove the matching child, then place the label against the icon again.
 */
using System;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.@file;

namespace com.nordevo.project.phonefight.view.shared
{
	public class GainDisplayer:Container
	{
		public Shape icon;
		public TextField name;

		public GainDisplayer ():base()
		{
			init(null);
		}
			
		public GainDisplayer (GainLoss gain):base()
		{
			init(gain);
		}

		private void init(GainLoss gain)
		{
			name = Pools.TextField.Create("font_tekton_38");
			AddChild(name);

			icon = Pools.Shape.Create();
			AddChild(icon);

			if(gain!=null){
				Gain = gain;
			}
		}
			
		public GainLoss Gain
		{
			set
			{
				// A null gain clears both parts, which removes the label and the icon from the
				// container.
				if(value!=null){
					Name = value.Name;
					Icon = GainLossUtilities.GetGainPicto(value);
				}else{
					Name = null;
					Icon = null;
				}
			}
		}

		public string Name
		{
			set
			{
				if(value!=null){
					// The label is prefixed, so a name of "12" shows as "x 12". It is added again
					// here so it becomes visible after an earlier null removed it.
					this.name.Text = "x "+value;	
					AddChild(this.name);
				}else{
					RemoveChild(this.name);
				}
				redraw();
			}
		}

		public SpriteAssetID Icon
		{
			set
			{
				if(value!=null){
					icon.SpriteAssetID = value;
					AddChild(this.icon);
				}else{
					RemoveChild(this.icon);
				}
				redraw();
			}
		}

		public void redraw()
		{
			draw();
		}

		/// <summary>
		/// Removes both children and empties the label text; the icon keeps its sprite.
		/// </summary>
		public void reset()
		{
			RemoveChild(name);
			RemoveChild(icon);
			name.Text = String.Empty;
		}
			
		private void draw()
		{
			UDisplay.juxt(name, icon, DisplayAlign.Right).X += MobiDisplay.Get(6);
		}
		
		public override void Destroy()
		{
			this.name.Destroy();
			icon.Destroy();
			
			base.Destroy();
		}
	}
	
}
