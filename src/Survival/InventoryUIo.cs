using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
    /// <summary>
    /// Empty MonoBehaviour; its shown code has no fields or methods.
    /// </summary>
    public class InventoryUIo : MonoBehaviour
    {
    }
}
