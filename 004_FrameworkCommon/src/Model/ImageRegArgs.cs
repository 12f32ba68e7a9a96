/*
 * Passes a target time with an optional device and employee, both null by default.
 */
using System;
using Common.Entities;

namespace Framework.Common.Model
{
  public class ImageRegArgs
    {
      public DateTime TargetTime { get; set; }

      public DoorDevice Device = null;

      public DoorEmployee Employee = null;

    }
}
