/*
 * Keeps one static instance per type argument, exposed through Singleton.
 */
namespace LanraZo
{
    public class gxSingleton<T>
    {
        public static T theSingleton;

        static public T Singleton
        {
            get { return theSingleton;  }
        }
    }
}
