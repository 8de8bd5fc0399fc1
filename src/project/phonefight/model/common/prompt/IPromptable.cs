/*
 * Display text and artwork contract: settable Name, Desc and Subtitle strings plus three
 * SpriteAssetID values, big, medium and grouped.
 */
using System;

using com.nordevo.fw.unity.@file;

namespace com.nordevo.project.phonefight.model.common.prompt
{
	public interface IPromptable
	{
		String Name {
			get;
			set;
		}

		String Desc {
			get;
			set;
		}
		
		String Subtitle {
			get;
			set;
		}
		
		SpriteAssetID SpriteAssetIdBig {
			get;
			set;
		}
		
		SpriteAssetID SpriteAssetIdMedium {
			get;
			set;
		}
		
		SpriteAssetID SpriteAssetIdGrouped {
			get;
			set;
		}
	}
}
