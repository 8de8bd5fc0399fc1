/*
 * Three-state boolean: Unknown, True or False, with Unknown as the default value 0.
 */
namespace com.nordevo.project.phonefight.model.db
{
    public enum BoolExt
    {
        Unknown, True, False
    }
}
