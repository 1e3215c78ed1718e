/*
 * Gives a package its SharePoint target, created on the first read of Target and reused
 * afterwards. NotMapped keeps it out of the Packages table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using RallaVik.Migration.Common.SharePoint;

namespace RallaVik.Migration.Common.Model
{
	public partial class Package
	{
		private IMigrationTarget _target;

		[NotMapped]
		public IMigrationTarget Target => _target ?? (_target = new SPTarget(this));
	}
}
