using UnityEngine;

///<summary>
///专门摆放在预制体里的组件，可以在Panel的init中被标记，继而获得
///</summary>
public class UIWidget : MonoBehaviour
{
}
