/*
 * Delivers a filter list, its FilterModelParts, and the UpdateView and UpdateAction flags to
 * listeners.
 */
using System;
using System.Collections.Generic;
using belmelio.logic.Model.ModelView;

namespace belmelio.logic.Managing.ManagingEventArgs
{
  public class FiltersEventArgs : EventArgs
  {

    public FilterModelParts Parts;
    public bool UpdateView;
    public bool UpdateAction;
    public List<FilterModel> FiltersList;
		}
}
