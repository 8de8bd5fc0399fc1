/*
 * Base for the rows a Scroller recycles. The scroller sets Scroller when it creates the row and
 * assigns Data, a slice of up to ItemsCount entries, whenever the row shown changes; subclasses
 * redraw in updateData. CanExecuteAction lets subclasses ignore taps once the scroller has
 * detected a drag.
 */
using com.nordevo.fw.unity.notif;
using System.Collections;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.components.scrolls
{
	public class ScrollerItem : Container
	{
		protected Scroller scroller;
		protected ArrayList data;
		public int ItemsCount; // Nombre d'éléments contenu dans un ScrollerItem

		public ScrollerItem()
		{
			ItemsCount = 1;
		}		

		protected virtual void updateData()
		{	
		}

        public virtual void Update()
        {
        }
			
		protected bool CanExecuteAction
		{
            get
            {
                return this.Scroller.TouchItemAvailable;
            }
		}
		
		#region getter setters
        public Scroller Scroller
        {
			get
			{
				return scroller;
			}
			
			set
			{
				scroller = value;
			}
		}

        public System.Collections.ArrayList Data
        {
			get
			{
				return data;
			}
			set
			{
				if(data == value) return;
				
				data = value;
				updateData();
			}
		}
		#endregion
	}
}
