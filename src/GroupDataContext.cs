/*
 * LINQ to SQL context over a separate database file in isolated storage, exposing its GroupTable
 * rows.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace GroupSMSProMobi
{
public class GroupDataContext : DataContext
{
    public const string ConnectionGroupStr = "Data Source=isostore:/GroupDB.sdf";

    public Table<GroupTable> Rows;

    public GroupDataContext() : base(ConnectionGroupStr)
    {
    }
}
}
