using UnityEngine;

namespace fenrolio
{
    /// <summary>
    /// This class has no members.
    /// </summary>
    public class Atlas_Sheet
    {
    }
} // namespace fenrolio
