public interface IFreeCandyController
{
    void OnVideoClick ();
    void OnCloseClick ();
    void OnCloseNoVideoClick ();
}
