/*
 * A time zone, given as a settable numeric ID and a name.
 */
using RallaVik.Solutions.Provisioning.Interfaces;

namespace RallaVik.Solutions.Provisioning.Shared
{
    public class Timezone : ITimezone
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
