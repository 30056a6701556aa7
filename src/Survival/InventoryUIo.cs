using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
    /// <summary>
    /// An empty component with no fields or methods.
    /// </summary>
    public class InventoryUIo : MonoBehaviour
    {
    }
}
