public interface IFreeCandyView
{
    void Init (IFreeCandyController controller);
    void SetFreeCandyPanel (bool enable);
    void SetNoVideoPanel (bool enable);
    void CheckTimer ();
}
