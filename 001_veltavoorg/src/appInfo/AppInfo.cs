/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace _veltavo.org.appInfo
{
    public class AppInfo
    {
      
        public AppInfo()
        { }

    }
}
