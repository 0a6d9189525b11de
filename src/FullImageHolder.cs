using UnityEngine;



//NOTE:完整图像的容器，当选中这一张的时候，改变更小SO内的引用
public class FullImageHolder : MonoBehaviour
{
    
}
