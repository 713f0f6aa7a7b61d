/*
 * Cat behaviour state: entered with its cat, updated, exited, plus animator IK and move hooks.
 */
using CatHotel;

public interface ICatState
{
    CatAgent Cat { get; }

    void OnEnter(CatAgent cat);
    void OnExit();
    void OnUpdate();

    void OnAnimatorIK(int layer);
    void OnAnimatorMove();
}
