using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik.Utils
{
    /// <summary>
    /// Исправляет ситуацию с маленьким threshold'ом драгьнд-дроп ивентов
    /// </summary>
    public class DragThreshold : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            // Вычисление размера threshold'а драг ивентов
            int dragThreshold = EventSystem.current.pixelDragThreshold;
            EventSystem.current.pixelDragThreshold = Mathf.Max(dragThreshold, (int)(dragThreshold * Screen.dpi / 160f));
        }
    }
}
