/*
 * Shows multi-line text with one pooled TextField per line. Setting Text clears the old fields,
 * splits the text on line breaks, stacks one field per line and, for center or right alignment,
 * shifts each field against the widest line. Line height comes from the font through a temporary
 * field unless LineHeight has been set. UpdateTextWithoutRedraw reuses the existing fields, so it
 * cannot add lines. Height and HeightFloat report lines times line height rather than a measured
 * size.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.components
{
	public class MobiTextField : Container
	{
        public enum MobiTextFieldAlign
        {
            Left, Center, Right
        }

        protected string text;
        protected string fontAssetName;
		protected List<TextField> textfields;
		protected List<string> stringLines;
        protected MobiTextFieldAlign align;
		protected float forcedWidth;
		protected int numLines;
		protected int lineHeight;
		protected bool lineHeightIsForced;
		protected float alignWidth; 
		
		public MobiTextField(string font) : this(font, MobiTextFieldAlign.Left)
		{
		}
		
		public MobiTextField(string fontAssetName, MobiTextFieldAlign align) : base()
		{
			this.fontAssetName = fontAssetName;
            this.align = align;
            lineHeightIsForced = false;

			textfields = new List<TextField>();
			stringLines = new List<string>();
		}

        public override void Destroy()
        {
            clear();
            base.Destroy();
        }
		
		private void redraw()
		{
			clear();
			processText();
			buildTextFields();
			updateAlignMode();
		}

		private void clear()
		{
			int len = textfields.Count;
			TextField textfield;
			
			for (int i=0;i<len;i++)
			{
				textfield = textfields[i];
				RemoveChild(textfield);
				textfield.Destroy();
				textfields[i] = null;
			}
			
			// Fresh lists let buildTextFields append from index 0, so updateAlignMode's indexes
			// match the new fields.
			textfields = new List<TextField>();
			stringLines = new List<string>();
		}
		
		private void processText()
		{
            // The pattern matches a literal backslash followed by n, so text holding that
            // two-character sequence gets a real line break before splitting.
            text = Regex.Replace(text, "\\\\n", "\n");
			// Empty entries are kept: an empty string gives one empty line, and a trailing line
			// break adds an empty last line.
			stringLines = new List<string>(text.Split(new Char [] {'\n'}));
			numLines = stringLines.Count;
		}
		
		private void buildTextFields()
		{
            TextField tf;
            string line;
            alignWidth = 0;
            if (!lineHeightIsForced)
            {
                // création d'un textfield temporaire pour avoir le lineheigth depuis le font
                tf = Pools.TextField.Create(fontAssetName);
                tf.Text = "A";
                lineHeight = (int)tf.LineHeight;
                tf.Destroy();
            }

            for (int j = 0; j < numLines; j++)
			{                
                tf = Pools.TextField.Create(fontAssetName);
                line = stringLines[j];                
                // pour que les lignes soient inversées
                tf.Text = line;
                tf.Y = (numLines - j - 1) * lineHeight;

				textfields.Add(tf);
                
                if (tf.Width > alignWidth)
                {
                    alignWidth = tf.Width;
                }

				AddChild(tf);
			}			
		}
		
		private void updateAlignMode()
		{
            if (align == MobiTextFieldAlign.Left)
            {
                return;
            }
			TextField tf;
			for (int i=0;i<numLines;i++)
			{
				tf = textfields[i];
				switch (align)
				{
                    case MobiTextFieldAlign.Center:
						tf.X = (alignWidth - tf.Width)/2;
						break;
                    case MobiTextFieldAlign.Right:
						tf.X = alignWidth - tf.Width;
						break;
				}
			}			
		}
		
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
				redraw();
			}
		}

        public void UpdateTextWithoutRedraw(string updatedTxt)
        {
            text = updatedTxt;
            processText();
            string line;
            TextField tf;
            for (int j = 0; j < numLines; j++)
            {
                line = stringLines[j];
                // Lines beyond the fields already built are ignored, and this early return also
                // skips updateAlignMode for the call.
                if (j >= textfields.Count)
                {
                    return;
                }
                tf = textfields[j];
                tf.Text = line;

                // alignWidth is not reset here and only grows, so shorter new text keeps aligning
                // against the widest earlier line.
                if (tf.Width > alignWidth)
                {
                    alignWidth = tf.Width;
                }
            }
            updateAlignMode();
        }

        public int NumLines
        {
            get
            {
                return numLines;
            }
        }

        public int LineHeight
        {
            get
            {
                return lineHeight;
            }
            set
            {
                lineHeight = value;
                // The forced value takes effect at the next rebuild through Text; existing fields
                // keep their positions until then.
                lineHeightIsForced = true;
            }
        }

        private void debug(string message)
        {
            DebugUtils.Channel("debugJordan").LogError("MobiTextFieldAlign > " + message);
        }

        public override float Height
        {
            get
            {
                return numLines * lineHeight;
            }
            set
            {
                base.Height = value;
            }
        }
        
        public override float HeightFloat
        {
            get
            {
                return numLines * lineHeight;
            }
            
            set
            {
                base.HeightFloat = value;
            }
        }
	}
}
