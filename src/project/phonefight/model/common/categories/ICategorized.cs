/*
 * Contract for objects that carry a settable string CategoryId.
 */
using System;

namespace com.nordevo.project.phonefight.model.common.categories
{
	public interface ICategorized
	{
		String CategoryId {
			get;
			set;
		}
	}
}
