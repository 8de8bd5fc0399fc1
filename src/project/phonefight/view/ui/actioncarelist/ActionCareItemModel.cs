namespace com.nordevo.project.phonefight.view.ui.actioncarelist
{
    /// <summary>
    /// ModelMVC for action care list item
    /// </summary>
    public class ActionCareItemModel
    {
        public string ID;

        public ActionCareItemModel(string id)
        {
            // Stored as given, so null or empty ids are accepted.
            ID = id;
        }
    }
}
