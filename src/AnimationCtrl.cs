/*
 * Drives scene objects from an Animator: one method shows Title fourteen seconds after it is
 * called, and three others each just activate Dialog.
 */
using UnityEngine;

public class AnimationCtrl : MonoBehaviour
{
    public GameObject Title;

    private Animator _animator;

    public GameObject Dialog;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void FootStep1()
    {
        // The lambda ignores its argument, and Title stays active once the timed task fires.
        GameManager.TimedTaskManagerInstance.AddTimeTask((arg0) => {Title.SetActive(true);}, 14f);
    }

    public void DialogActive()
    {
        Dialog.SetActive(true);
    }

    public void Epi02GO()
    {
        Dialog.SetActive(true);
    }

    public void Epi03GO()
    {
        Dialog.SetActive(true);
    }
}
