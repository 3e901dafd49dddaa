using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Holds the live objectives and feeds each reported KPI value to those not yet completed.
    /// </summary>
    public class ObjectiveManager
    {
        private List<IObjective> objectives = new List<IObjective>();

        public void AddObjective(IObjective objective)
        {
            objectives.Add(objective);
        }

        /// <summary>
        /// A null or unknown objective is ignored.
        /// </summary>
        public void RemoveObjective(IObjective objective)
        {
            objectives.Remove(objective);
        }

        public IObjective FindWithTag(object tag)
        {
            return objectives.Find(objective => objective.Tag == tag);
        }

        /// <summary>
        /// Walks a copy of the list, so a completion handler may post again or change the list.
        /// </summary>
        public void PostEvent(KPIType type, int value)
        {
            foreach (IObjective objective in objectives.ToArray())
            {
                if (!objective.Completed)
                {
                    objective.ReceiveEvent(type, value);
                }
            }
        }

        public void Reset()
        {
            objectives.Clear();
        }
    }
}
