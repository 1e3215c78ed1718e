using RallaVik.SharePoint.WebServices.Core;
using Services = RallaVik.Solutions.Provisioning.LicenceCheck.dmfService;

namespace RallaVik.Solutions.Provisioning.LicenceCheck
{
    class DmfService : mvSPwebService<Services.MessageService2007>
    {
        public DmfService(string path) : base(path)
        {
            serviceRelPath = "/_vti_bin/rallavikdmfservice.asmx";

            
            //We found that the 4 second default timeout was too low
            //Use a value less than the timeouts we set up with Citrix
            Timeout = 15000;
        }
        
        private Services.MessageService2007 Service
        {
            get
            {
                return service;
            }
        }  

        /// <summary>
        /// Returns the licence element for the "MIVEREN" key. A node that is not an element throws
        /// InvalidCastException, which the caller catches and answers by asking the online service
        /// instead.
        /// </summary>
        public System.Xml.XmlNode GetFarmLicence()
        {
            return (System.Xml.XmlElement)invokeWebMethod(() =>
            {
                return Service.GetFarmLicence("MIVEREN");
            });
        }
    }
}
