// Stand-in for UnityEngine's Java bridge (AndroidJavaClass, AndroidJavaObject) as FileHelper calls it
// (plain and harmless off Android: a call or field read that asks for a Java object gets a fresh empty stand-in,
// so a chain of calls does not fail; any other result type gets its default value, e.g. a null string).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        protected AndroidJavaObject()
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>();
        }

        private static T Result<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject();
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
