// Stand-in for Aspose.Email (a paid library that is not used): License.
namespace Aspose.Email
{
    public class License
    {
        // No licence file is read: the replacement needs none.
        public void SetLicense(string licenseName)
        {
        }
    }
}
