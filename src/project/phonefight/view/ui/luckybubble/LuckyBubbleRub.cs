/*
 * Base for a show/hide element: the parameterless Show and Hide pass a zero delay to virtual
 * overloads that do nothing here, so subclasses override those.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.luckybubble
{
	public class LuckyBubbleRub:Container
	{
	
		public LuckyBubbleRub ()
		{
		}
		
		public virtual void Show()
		{
			Show(0.0F);
		}
		
		public virtual void Show(float delay)
		{
		}
		
		public virtual void Hide()
		{
			Hide(0.0F);
		}
		
		public virtual void Hide(float delay)
		{
		}
	}
}
