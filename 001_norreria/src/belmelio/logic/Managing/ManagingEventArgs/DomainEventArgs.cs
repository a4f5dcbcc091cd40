/*
 * Delivers a domain list and an Update flag; unlike the app list, this list starts null.
 */
using System;
using System.Collections.Generic;
using belmelio.logic.Model.ModelView;

namespace belmelio.logic.Managing.ManagingEventArgs
{
  public class DomainEventArgs : EventArgs
  {
    public bool Update;
    public List<DomainModel> DomainModelArray;
  }
}
