/*
 * Maps a group row for LINQ to SQL, with a database-generated integer key, a name and remarks.
 * Each setter raises PropertyChanging before it stores the value and PropertyChanged after. The
 * data context uses these events to track changes, and bound UI uses them to refresh.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace GroupSMSProMobi
{
[Table]
public class GroupTable : INotifyPropertyChanged,INotifyPropertyChanging
{
    private int _groupIndex;
    private string _groupName;
    private string _remarks;

    /// <summary>
    /// The database creates the key as an identity column, and it is read back into GroupIndex on
    /// insert, so a new row holds 0 until it is saved.
    /// </summary>
    [Column(IsPrimaryKey = true, CanBeNull = false, IsDbGenerated = true, DbType = "INT NOT NULL Identity", AutoSync = AutoSync.OnInsert)]
    public int GroupIndex
    {
        get
        {
            return _groupIndex;
        }
        set
        {
            // Only the key setter skips notifying when the value is unchanged; the other setters
            // notify on every assignment.
            if (_groupIndex != value)
            {
                NotifyPropertyChanging("GroupIndex");
                _groupIndex = value;
                NotifyPropertyChanged("GroupIndex");
            }
        }
    }
   
    [Column]
    public string GroupName 
    {
        get
        {
            return _groupName;
        }
        set
        {
                NotifyPropertyChanging("GroupName");
                _groupName = value;
                NotifyPropertyChanged("GroupName");
        }
    }

    [Column]
    public string Remarks 
    {
        get
        {
            return _remarks;
        }
        set
        {
                NotifyPropertyChanging("Remarks");
                _remarks = value;
                NotifyPropertyChanged("Remarks");
        }
    }

    #region Private methods
    public event PropertyChangedEventHandler PropertyChanged;
    private void NotifyPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public event PropertyChangingEventHandler PropertyChanging;
    private void NotifyPropertyChanging(string propertyName)
    {
        if (PropertyChanging != null)
        {
            PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }
    }
    #endregion
}
}
