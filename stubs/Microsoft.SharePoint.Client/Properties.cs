// Stand-in assembly attributes: the PnP stand-in and the loopback server work straight on the same on-disk tenant.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PnP.Framework")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SharePointServer")]
