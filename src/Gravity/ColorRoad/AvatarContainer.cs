using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/AvatarData: avatars and head labels.
    /// </summary>
    public class AvatarContainer
    {
        public List<AvatarData> AvatarItems { get; set; }
        public List<AvatarData> HeadLabelItems { get; set; }
    }
}
