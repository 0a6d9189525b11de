/*
 * Runs a simple title-and-story flow through directly assigned scene references. The start button
 * hides the title object, activates the first frame object and fires an animator trigger. Dialog
 * clicks step through a fixed list of story lines, built in Start and shown in a legacy Text
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//要弃用了
public class UIManager : MonoBehaviour
{
    public GameObject TitleUI;
    public GameObject FM_01;
    public GameObject FM_02;
    public GameObject FM_04;
    public GameObject FM_05;
    public GameObject FM_08;
    public GameObject FM_09;
    public GameObject FM_10;
    public GameObject FM_11;
    public GameObject FM_12;
    public GameObject Extra_FM;
    public GameObject Car;
    public GameObject DialogButton;

    /// <summary>
    /// This Animator must have a trigger parameter named "AnimTrigger" for the start button to
    /// start its animation.
    /// </summary>
    public Animator _Animator;
    //这里使用Legacy是因为开学前忘记解压防冲突计划，懒得配资源，后期会具体展开UI的专业布置

    public Text _dialogText;
    /// <summary>
    /// Filled once in Start; its order is the order in which lines are shown.
    /// </summary>
    private List<string> _dialogStringList;
    /// <summary>
    /// Public and serialized, so its starting value comes from the inspector, not from Start.
    /// </summary>
    public int _currentDialogIndex;

    private void Start()
    {
        // The list is built in Start, so Button_ClickDialog can only run after Start has finished.
        _dialogStringList = new List<string>()
        {
            "深夜里，他们把他从睡梦中拽醒。",
            "地牢两边的军刀叮当作响。",
            "几个声音正发号施令。",
            "令人恐惧的黑影如幽灵般晃动着。",
            "他们推着他朝前走，长长的过道又深又暗，又暗又深。",
            "铁门闩发出尖厉的声响，铁车门里锒铛铿锵。",
            "他霎时感受到了天空，与冰凉的空气。",
            "一辆车已经在门外等候，仿似一座正在滚动的墓室。",
            "他被急急忙忙地推进了车厢。",
            "在他旁边还坐着几个同志",
            "他们戴着沉重的镣铐，面色苍白，相顾无言",
            "每个人都清楚，这辆车正将他们送往何处。",
            "脚底车轮滚滚，轮辐间尽是他们的生命与灵魂。",
            "车轮渐渐不再转动，车门发出了刺耳的声响。",
            "透过打开的栅栏，一角昏暗的世界以朦胧困倦的目光望着他们。",
            "几间房舍，一片空场。",
            "矮矮的屋顶，盖着肮脏的雪",
            "广场上四处都是积雪，亦四处都是黑夜。",
            "灰蒙蒙的雾气笼罩着法场,",
            "唯有教堂在金光中伫立。",
            "黎明投来清冷的好似淌着鲜血的红光",
            "他们默默地站成了一排",
            "一名少尉大声宣读着判词：",
            "因武装叛国被处以死刑。",
            "死刑！",
            "这字眼犹如一块巨石，坠进寂静的冰面。",
            "在砰然巨响之中，仿佛有个东西被击碎了。",
            "然后只听得见空虚的回声，没入了冰冷的寂静之中。",
            "他觉得眼前这一切仍像梦境一般。",
            "一个士兵走到他的跟前，不声不响地为他披上了一件洁白似雪的衣衫。",
            "他向同伴们做了最后的诀别，接过了牧师手中的十字架；",
            "他虔诚地亲吻了十字架上的救世主。"
            ,
            "接着，他们全被捆绑在了各自的刑柱上。",
            "一个哥萨克士兵快步上前，为他蒙上那双与步枪相对地眼睛。",
            "这时他明白——他的岁月完结了!",
            "他贪婪地凝视着蒙蒙天色为他留下的最后一隅光明。",
            "他看见晨曦之中教堂一片通红，",
            "他神圣的朝霞染红了它的圆顶，好像为了天国最后的晚餐。",
            "他突然有了一股幸福的感觉，仿佛看见了死亡之海对岸的天堂。",
            "这时，他们蒙住了他的眼睛，他的眼前只觉一片漆黑。",
            "可是在他心中，热血开始沸腾。",
            "他的眼前像棱镜一般变幻，世界从热血中纷纷浮现。",
            "这临死的时刻，一切往事冲上他的心头；",
            "他的一生像一幅幅画卷浮现眼前。",
            "孤独、无趣、单调的童年；",
            "父母、兄长、妻儿；",
            "三段友谊，两杯欢乐；",
            "一场富贵梦，数不尽的屈辱；",
            "逝去的青春时代……",
            "这一切恰似画卷顺着他的血管飞快地展开。",
            "在他们将他绑上刑柱之前，他还能感受到自己的存在。",
            "只是现在……思念如同沉重的黑影占据了他的灵魂。",
            "这时，他感觉有人正朝他走来。",
            "那可怕的、不声不响的脚步声，逐渐靠近。",
            "他感觉那一声声脚步声好像走在他的心口上。",
            "他感觉自己的心跳越跳越弱，越跳越弱……",
            "甚至不再跳动——",
            "再过一分钟，他的心脏将陷入永眠。",
            "他听见，哥萨克士兵们在对面排成一列的脚步声。",
            "他听见，他们将背枪的皮带甩到一边。",
            "他听见，他们推上了子弹。",
            "急促的鼓点仿佛要将空气震碎。",
            "这一秒长似千年。",
            "突然，一声长喊：",
            "——住手！",
            "一名军官走上前，亮出了他手中的白纸，他响亮的声音划破了沉寂。",
            "“沙皇圣意，仁慈为怀，撤销原判，改为发配。”",
            "他感觉到自己血管中的血又变得鲜红，",
            "他的血液又开始流动，甚至开始轻轻歌唱。",
            "他感觉到死神迟疑着爬出了他已经发僵的四肢关节。",
            "眼前虽仍然一片黑暗，但他感觉光明正朝他走来。",
            "执刑官默默地替他解开绳索",
            "从他灼痛的太阳穴旁撕下白色的绑带，好似撕下皲裂的白桦树皮。",
            "他只觉得光亮刺目，两眼好像刚刚从地狱归来。",
            "这时他又看见，",
            "刚才那座教堂上的金色屋顶，在升起的朝阳中发出神秘的红光。"
        };
        
        _dialogText.text = _dialogStringList[0];
    }

    public void Button_ClickDialog()
    {
        // Each click advances to the next line; Start has already shown the first.
        _currentDialogIndex++;
        // The index must stay below the list's Count. If the inspector value is not 0, the first
        // click jumps to that value plus one.
        _dialogText.text = _dialogStringList[_currentDialogIndex];
    }

    public void Click_GameStartButton()
    {
        // The title is hidden before FM_01 is activated, so the two never show together after the
        // click.
        TitleUI.SetActive(false);
        FM_01.SetActive(true);
        _Animator.SetTrigger("AnimTrigger");
    }

    public void Click_QuitGame()
    {
        // Application.Quit has no effect in the Unity Editor, only in a built player.
        Application.Quit();
    }
}
