/*
 * SmartFaceParam subclass adding nothing; the implicit base constructor call still runs
 * initValues.
 */
namespace com.nordevo.project.phonefight.view.ui.smartface.templates
{
	class SmartFaceParamMission : SmartFaceParam
	{
		public SmartFaceParamMission()
		{
		}
	}
}
