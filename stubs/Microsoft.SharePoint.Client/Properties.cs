// Stand-in assembly attributes: the PnP stand-in applies templates straight to the same on-disk tenant.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PnP.Framework")]
