// Stand-in for EFCore.BulkExtensions (not served): BulkInsert hands the rows on to EF Core's
// AddRange and SaveChanges.
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace EFCore.BulkExtensions
{
    public static class DbContextBulkExtensions
    {
        public static void BulkInsert<T>(this DbContext context, IList<T> entities) where T : class
        {
            context.AddRange(entities);
            context.SaveChanges();
        }
    }
}
