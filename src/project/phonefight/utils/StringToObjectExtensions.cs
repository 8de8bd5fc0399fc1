/*
 * Extension methods that rewrite a decoded Hashtable tree in place. Localize walks the tree and
 * records each keyed value that is a table holding the current language key or the currency-code
 * key. It then replaces that value with the entry for the language, or for the currency,
 * preferring an "_ANDR" variant on Android. Evaluate records string values that contain "{LEVEL}",
 * computes each "<...>" expression from the player's level with optional min and max clamps, and
 * writes back the text. When the whole value was a single expression it stores the value as a
 * double. In both methods the targets are collected first and changed only afterwards, because
 * changing a Hashtable while it is being enumerated makes the enumeration throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight;
using System.Text;

namespace com.nordevo.project.phonefight.utils
{
	static class StringToObjectExtensions
	{
		static private List<KeyValuePair<string, Hashtable>> aHtsToLocalize;
		static private List<KeyValuePair<string, Hashtable>> aHtsToCurrencize;
		static private Hashtable htHtsToEvaluate;

		/// <summary>
		/// -1 means not yet resolved; on first access it caches 1 or 0 from the config so the
		/// config is read only once.
		/// </summary>
		static private int _nIsAndroid = -1;
		static private bool _isAndroid
		{
			get
			{
			    if( _nIsAndroid < 0) _nIsAndroid = MainScene.Scene.Config.EnvIsAndroid ? 1 : 0;
				return _nIsAndroid == 1;
			}
		}

		static public void Localize( this Hashtable ht)
		{
			// The work lists are static and are recreated on every call, so each call collects its
			// targets from scratch.
			aHtsToLocalize = new List<KeyValuePair<string,Hashtable>>();
			aHtsToCurrencize = new List<KeyValuePair<string, Hashtable>>();
			_localize( ht);
            Hashtable parent;
			foreach( KeyValuePair<string, Hashtable> pair in aHtsToLocalize)
            {
				parent = pair.Value;
				// The table was chosen because it holds the language key, so it is replaced by
				// that entry.
				parent[pair.Key] = ((Hashtable)parent[pair.Key])[MainScene.Scene.Config.Language];
			}
            foreach( KeyValuePair<string, Hashtable> pair in aHtsToCurrencize)
            {
				parent = pair.Value;
				// On Android, a non-null "<currency>_ANDR" entry wins; otherwise the plain
				// currency-code entry is used.
				if( _isAndroid && ((Hashtable)parent[pair.Key])[MainScene.Scene.Config.CurrencyCode + "_ANDR"] != null)
                    parent[pair.Key] = ((Hashtable)parent[pair.Key])[MainScene.Scene.Config.CurrencyCode + "_ANDR"];
				else parent[pair.Key] = ((Hashtable)parent[pair.Key])[MainScene.Scene.Config.CurrencyCode];
			}
		}

		static private void _localize( Hashtable ht)
		{
            foreach( DictionaryEntry entry in ht)
            {
                if( entry.Value is Hashtable)
                {
                    // The inner loop stops at the first matching key in enumeration order, so a
                    // table holding both a language key and a currency key is classed by whichever
                    // key comes first.
                    bool isTarget = false;
                    foreach( DictionaryEntry e in (Hashtable)entry.Value)
                    {
                        if( e.Key is string)
                        {
                            if( (string)e.Key == MainScene.Scene.Config.Language)
                            {
                                aHtsToLocalize.Add( new KeyValuePair<string, Hashtable>( (string)entry.Key, ht));
                                isTarget = true;
                                break;
                            }
                            else if( (string)e.Key == MainScene.Scene.Config.CurrencyCode)
                            {
                                aHtsToCurrencize.Add( new KeyValuePair<string, Hashtable>( (string)entry.Key, ht));
                                isTarget = true;
                                break;
                            }
                        }
                    }
                    // Target tables are replaced whole and are not walked into; every other nested
                    // table is searched recursively.
                    if( !isTarget) _localize( (Hashtable)entry.Value);
                }
                else if( entry.Value is ArrayList)
                {
                    foreach( object o in (ArrayList)entry.Value)
                    {
                        // Tables inside arrays are searched, but only values stored under a key
                        // can be replaced, so a language table that is itself an array element
                        // stays as it is.
                        if( o is Hashtable) _localize( (Hashtable)o);
                    }
                }
            }
		}

		static public void Evaluate( this Hashtable ht)
		{
			htHtsToEvaluate = new Hashtable();
			_evaluate(ht);
			Hashtable parent;
			string value, eval;
			bool fullTarget;
			ArrayList arrayEvals;
			int occur = 0, i = 0, end = 0;
			StringBuilder sb;

			// Each key is a DictionaryEntry pairing the original key with the table that holds it,
			// as recorded by _evaluate.
			foreach ( DictionaryEntry entry in htHtsToEvaluate.Keys)
			{
				parent = (Hashtable)entry.Value;
				value = (string)parent[entry.Key];
				arrayEvals = new ArrayList();
				// Collects every "<...>" expression in order of appearance. Example:
				// "<{LEVEL}*2;min:5> pts" yields "<{LEVEL}*2;min:5>", with occur 0 and end 17.
				for ( i = 0; value.IndexOf("<", i) >= 0; i = end)
				{
					occur = value.IndexOf("<", i);
					end = value.IndexOf(">", occur) + 1;
					arrayEvals.Add( value.Substring(occur, end - occur));

				}
				// occur and end still hold the last expression's bounds, so this is true only for
				// one expression that spans the whole string.
				fullTarget = arrayEvals.Count == 1 && occur == 0 && end == value.Length;
				while ( arrayEvals.Count > 0)
				{
					eval = (string)arrayEvals[0];
					arrayEvals.RemoveAt(0);
					// Removes the angle brackets and splits the inside on ';' into trimmed
					// conditions.
					string[] conditions = StringUtils.TrimSplit( eval.Substring(1, eval.Length-2) , ";" );
					double min = Double.MinValue;
					double max = Double.MaxValue;
					double res= Double.MaxValue;

					// Seules les maths sur la propriété LEVEL sont gérées pour l'instant. On pourrait supporter d'autres arguments ici.
					for ( int j = conditions.Length - 1; j >= 0; j--)
					{
						string condition = conditions[j];
						if (condition.Contains("{LEVEL}"))
						{
							condition = condition.Replace("{LEVEL}",string.Empty);

							if ( condition.Contains("*"))
							{
								// "{LEVEL}*2" becomes "*2" and then "2", so at level 7 the result
								// is 14.
								res = Convert.ToDouble(MainScene.Scene.MobiManager.MobiState.LevelIndex) * Convert.ToDouble(condition.Replace("*",string.Empty));
							}
							else if ( condition.Contains("+"))
							{
								// "{LEVEL}+3" gives the level plus 3.
								res = Convert.ToDouble(MainScene.Scene.MobiManager.MobiState.LevelIndex) + Convert.ToDouble(condition.Replace("+",string.Empty));
							}
							else
							{
								// Any other text left after removing "{LEVEL}", such as "-1",
								// yields the bare level.
								res = Convert.ToDouble(MainScene.Scene.MobiManager.MobiState.LevelIndex);
							}

						}
						else if ( condition.Contains("min:"))
						{
							min = Convert.ToDouble(condition.Replace("min:",string.Empty));
						}
						else if ( condition.Contains("max:"))
						{
							max = Convert.ToDouble(condition.Replace("max:",string.Empty));
						}
					}
					// An expression without a "{LEVEL}" condition is left in the text unchanged.
					if( res == Double.MaxValue) continue;
					
					// Clamps the result. Example: at level 2, "<{LEVEL}*2;min:5>" gives 4, which
					// is raised to 5.
					if ( min != Double.MinValue) res = Math.Max(min, res);
					if ( max != Double.MaxValue) res = Math.Min(max, res);

					// Convert.ToInt32 rounds to the nearest integer, sending halves to the even
					// number: 2.5 becomes 2 and 3.5 becomes 4.
					int result = Convert.ToInt32(res);

					sb = new StringBuilder(value);
					// Replaces only the first remaining copy of this expression. Identical
					// expressions are separate list entries, so each copy is replaced in turn.
					sb.Replace( eval, Convert.ToString(result), value.IndexOf(eval), eval.Length);
					value= sb.ToString();
				}
				// The substituted string is always written back, even when the value is only
				// partly an expression.
				parent[entry.Key] = value;
				// Only a value that was a single whole expression is converted to a double; if the
				// conversion fails, the string stays.
				if ( !fullTarget) continue;
				//fullTarget == true means this is the entire value and it means we can convert it to a double if possible
				try{ parent[entry.Key] = Convert.ToDouble(value); }
				catch(Exception) { }
			}
		}

		static private void _evaluate( Hashtable ht)
		{
			foreach( DictionaryEntry entry in ht)
			{
				if( entry.Value is Hashtable)
				{
					// Recurses into nested tables and into tables held in arrays; only string
					// values containing "{LEVEL}" are recorded.
					_evaluate( (Hashtable)entry.Value);
				}
				else if( entry.Value is ArrayList)
				{
					foreach( object o in (ArrayList)entry.Value)
					{
						if( o is Hashtable) _evaluate( (Hashtable)o);
					}
				}
				else if(entry.Value is string && ((string)entry.Value).Contains("{LEVEL}")) 
				{
					// Each key is recorded together with the table holding it, so the same key in
					// different nested tables is kept apart.
					htHtsToEvaluate.Add( new DictionaryEntry( entry.Key, ht), ht);
				}
			}
		}
	}
}
