/*
 * Contract for objects that carry a settable string Id.
 */
using System;

namespace com.nordevo.project.phonefight.model.common.identify
{
	public interface IIdentifiable
	{
		String Id {
			get;
			set;
		}
	}
}
