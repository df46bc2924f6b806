/*
 * LINQ to SQL context over a database file in isolated storage, exposing its ContactTable rows.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace GroupSMSProMobi
{
public class ContactDataContext : DataContext
{
    public const string ConnectionContactStr = "Data Source=isostore:/CantactDB.sdf";
    
    public Table<ContactTable> Rows;

    public ContactDataContext() : base(ConnectionContactStr)
    {
    }
}
}
