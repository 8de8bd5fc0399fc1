/*
 * Wraps a single text field in a container; setting Text stores the string and copies it straight
 * into the field, so the display matches after each assignment.
 */
using System.IO;

using UnityEngine;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.shop.list.elements
{
	public class DescInfos:Container
	{		

		private string text;
		private TextField tf;

		public DescInfos ():base()
		{
			tf= Pools.TextField.Create("font_tekton_25");
			AddChild(tf);
		}	
		private void onText ()
		{
			tf.Text = text;
		}

		public string Text
		{
			get
			{
				return  text;
			}
			set
			{
				text = value;
				onText();
			}
		}

	}
}
