/// <summary>
/// Each panel's SelfUIPanelEnum must be unique, since it is the dictionary key.
/// </summary>
public enum OverlayUIPanelEnum
{
    Title,//标题面板
    Choice,//分支选择
    Dialogue,//对话框
    Nervous,//紧张的计数
    Fade,//全屏渐变图
    TipText//幻镜提示文本
}
