/*
 * Holds one filter's state for display and for the wire format, raising PropertyChanged so that
 * bound views refresh. Create decodes a record in a fixed field order, reading the optional fields
 * chosen by a FilterModelParts mask, and throws on out-of-range values. The two Unit overloads
 * merge records into one under a new ID by keeping the latest date, summing sizes and averaging
 * progress. UpdateSelf copies those same three values from a fresh record.
 * FilterModelEqualityComparer treats records as equal when their IDs match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using belmelio.utils.Converters;

namespace belmelio.logic.Model.ModelView 
{

/// <summary>
/// Compares only ID and uses the ID itself as the hash. Two records for the same filter that differ
/// in size or progress therefore count as one in sets or Distinct.
/// </summary>
public class FilterModelEqualityComparer : IEqualityComparer<FilterModel>
    {
        public bool Equals(FilterModel x, FilterModel y)
        {
            return x.ID == y.ID;
        }

        public int GetHashCode(FilterModel obj)
        {
            return obj.ID;
        }
    }
    
public class FilterModel : INotifyPropertyChanged
{
	public int ID
	{
		get;
		set;
	}

	private long mSize
	{
		get;
		set;
	}

	public long SizeBytes
	{
		get
		{
			return mSize;
		}
		set
		{
			// Negative sizes are stored as 0.
			mSize = value > 0 ? value : 0;
		}
	}

	private double progress;

    public double Progress
    {
        get
        {
            return this.progress;
        }
        set
        {
            progress = value;
            OnPropertyChanged(nameof(Progress));
        }
    }

	private bool? lastConfirmedActive;

    /// <summary>
    /// Setting it raises change notices for Active and for the name Statuses, so views showing
    /// state derived from it re-read those values.
    /// </summary>
    public bool? Active_LastConfirmedValue
    {
        get
        {
            return lastConfirmedActive;
        }
        set
        {
            lastConfirmedActive = value;
            OnPropertyChanged(nameof(Active));
            OnPropertyChanged("Statuses");
        }
    }

	private bool active;
	#region Properties

	public string Name {
		get;
        set;
    }

	public string Description {
		get;
        set;
    }

	public bool Active_NotForGUI
	{
		get
		{
			return active;
		}
		set
		{
			active = value;
			OnPropertyChanged(nameof(Active));
		}
	}

	/// <summary>
	/// Read-only for binding. The value is set through Active_NotForGUI, which raises the change
	/// notice under this name.
	/// </summary>
	public bool Active
	{
		get
		{
			return active;
		}
	}

	public string Size
	{
		get
		{
            string str = ViewConverters.FormatBytesToViewString(SizeBytes);
            // A size that formats the same as zero bytes is shown as a plain 0 instead of the
            // formatter's text.
            if (str == ViewConverters.FormatBytesToViewString(0))
            {
                str = 0.ToString();
            }
            return str;
		}
	}

    public DateTime DateObj {
		get;
        set;
    }

    public bool ShowCheckbox {
		get;
        set;
    }

    public int Version {
        get;
        set;
    }
    #endregion

#region Events

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string name = null)
    {
        if (name == null)
        {
            return;
        }
        // Copied to a local first, so a handler removed between the null check and the call can't
        // leave a null to invoke.
        var handler = this.PropertyChanged;
        if (handler == null)
        {
            return;
        }
        handler(this, new PropertyChangedEventArgs(name));
    }
    #endregion

public void UpdateSelf(FilterModel model)
	{
		SizeBytes = model.SizeBytes;
        DateObj = model.DateObj;
        Progress = model.Progress;
	}

	public static FilterModel Unit(IEnumerable<FilterModel> models, int resultID, bool deepCopy = true)
			{
				FilterModel filterModel;
				filterModel = new FilterModel() {ID = resultID};
				
				// With deepCopy false, the result holds only the new ID, with the default date,
				// zero size and zero progress.
				if (deepCopy)
				{
					
					foreach (FilterModel model in models)
					{
						// DateObj starts at DateTime's default minimum, so the latest date among
						// the inputs is the one kept.
						filterModel.DateObj = filterModel.DateObj > model.DateObj ? filterModel.DateObj : model.DateObj;
						filterModel.SizeBytes += model.SizeBytes;
					}
					

					// Average throws on an empty sequence, hence the check. For example, sizes 100
					// and 300 with progress 20 and 60 give a size of 400 and progress of 40.
					if (models.Any())
						filterModel.Progress =
							models.Average(x =>
							{
								return x.Progress;
							});
						
				}
				
				return filterModel;
			}

	public static FilterModel Unit(FilterModel u1, FilterModel u2, int resultID)
			{

				// When exactly one side is null, the other is returned itself with its ID
				// overwritten, not copied. Only when both are null is a new record made, with the
				// current time, size 0 and progress 100.
				if (u1 == null)
				{
					if (u2 != null)
					{
					    u2.ID = resultID;
						return u2;
					}
				}
				else if (u2 == null && (u1 != null))
				{
				    u1.ID = resultID;
					return u1;
				}
				FilterModel filterModel;
				filterModel = new FilterModel();
				if (u1 != null && u2 != null)
				{
					filterModel.DateObj = u1.DateObj > u2.DateObj ? u1.DateObj : u2.DateObj;
					filterModel.SizeBytes = u1.SizeBytes + u2.SizeBytes;
					// A plain mean of the two values that ignores size, so 30 and 70 give 50.
					filterModel.Progress = (u1.Progress + u2.Progress) / 2;
				}
				else
				{
					filterModel.DateObj = DateTime.Now;
					filterModel.SizeBytes = 0;
					filterModel.Progress = 100;
				}
				filterModel.ID = resultID;
				return filterModel;
			}

	public static FilterModel Create(Stream stream, IBinaryConverter converter, FilterModelParts parts)
	{

		if (converter == null)
		{
			throw new Exception(V.FilterModel.NullConverterFromModel);
		}
		if (stream == null)
		{
			throw new Exception(V.FilterModel.NullStream);
		}
		// After the ID, the field order is fixed: Active, Version, Date, Size, Progress, Name,
		// Description. Each is read only when its flag is set in parts, so the writer must use the
		// same order and mask.
		FilterModel filterModel = new FilterModel
		{
			ID = converter.GetInt(stream)
		};
						
		if (parts.HasFlag(FilterModelParts.Active))
		{
			short active = converter.GetShort(stream);
			// Only 0 or 1 is accepted; any other value stops decoding with an exception.
			if (active == 0 || active == 1)
			{
				filterModel.Active_NotForGUI = active == 1;
			}
			else
			{
				throw new Exception(V.FilterModel.ActiveFlagFailure);
			}
		}
		if (parts.HasFlag(FilterModelParts.Version))
		{
			filterModel.Version = converter.GetInt(stream);
		}
		if (parts.HasFlag(FilterModelParts.Date))
		{
			// The long is taken as DateTime ticks.
			filterModel.DateObj = new DateTime(converter.GetLong(stream));
		}
		if (parts.HasFlag(FilterModelParts.Size))
		{
			filterModel.SizeBytes = converter.GetLong(stream);
		}
		if (parts.HasFlag(FilterModelParts.Progress))
		{
			filterModel.Progress = converter.GetDouble(stream);
			// The accepted range is -1 to 100 inclusive.
			if (filterModel.Progress < -1 || filterModel.Progress > 100)
			{
				throw new Exception(V.FilterModel.ProgressRangeFailure);
			}
		}
		if (parts.HasFlag(FilterModelParts.Name))
		{
			string name = converter.GetString(stream);
			if (name != null)
			{
				filterModel.Name = name;
			}
			else
			{
				throw new Exception(V.FilterModel.NameNullFailure);
			}
		}
		if (parts.HasFlag(FilterModelParts.Description))
		{
			string description = converter.GetString(stream);
			if (description != null)
			{
				filterModel.Description = description;
			}
			else
			{
				throw new Exception(V.FilterModel.DescNullFailure);
			}
		}
        return filterModel;
	}
}
}
