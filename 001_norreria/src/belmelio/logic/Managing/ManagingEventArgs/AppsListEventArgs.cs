/*
 * Delivers an app list and an Update flag to listeners; the list starts empty, not null.
 */
using System;
using System.Collections.Generic;
using belmelio.logic.Model.ModelView;

namespace belmelio.logic.Managing.ManagingEventArgs
{
    public class AppsListEventArgs : EventArgs
  {
    public List<AppModel> AppModelArray { get; set; } = new List<AppModel>();
    public bool Update;
  }   
}
