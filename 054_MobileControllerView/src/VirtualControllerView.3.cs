using UnityEngine;
using UnityEngine.Android;
using UnityEngine.InputSystem;

namespace MobileController.View
{
}
