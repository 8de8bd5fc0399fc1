using System;
using System.Reflection;

namespace com.nordevo.fw.unity.utils
{
    public class ClassUtils
    {
        public ClassUtils()
        {
        }

        public static Type GetType(string TypeName)
        {
            // Try Type.GetType() first. This will work with types defined
            // by the Mono runtime, in the same assembly as the caller, etc.
            var type = Type.GetType(TypeName);

            // If it worked, then we're done here
            if (type != null)
                return type;

            // Assembly-CSharp is Unity's default assembly for game scripts. TypeName needs its
            // namespace, and GetType returns null when the name is not there.
            var Assembly = System.Reflection.Assembly.Load("Assembly-CSharp");

            if (Assembly == null)
                return null;

            return Assembly.GetType(TypeName);
        }
    }
}
