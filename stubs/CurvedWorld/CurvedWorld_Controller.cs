// Stand-in for Curved World's controller component (plain: keeps the bend that src sets; nothing is rendered).
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        [SerializeField]
        private Vector3 bend;

        public void SetBend(Vector3 newBend)
        {
            bend = newBend;
        }
    }
}
