using UnityEngine;


[ExecuteInEditMode]
public class PixelPerfectResizerCustom : MonoBehaviour
{
	/// <summary>
	/// Reference to camera attacheds to the gameobject.
	/// If it is null,the camera will be automaticaly found.
	/// </summary>
	public Camera cam;
	/// <summary>
	/// Cached references.
	/// </summary>
	private Transform _transform;
	private float _lastOrthographicSize=0;
	private float _lastPixelWidth=0;
	private float _lastPixelHeight=0;
	public bool _setUp=false;
	public Vector3 customLocalScale=new Vector3(0,0,0);
	private Vector3 tempVect=new Vector3(0,0,0);
	public Vector3 finalScale=new Vector3(0,0,0);


  void Awake()
  {

    _transform=this.transform;  
    _setUp=false;
  }

  /// <summary>
  /// Scale again when not set up yet or when the camera's size or pixels changed
  /// </summary>
  void Update()
  {
    if (cam == null) cam = Camera.main;
    if (cam != null && (!_setUp || cam.orthographicSize != _lastOrthographicSize || cam.pixelWidth != _lastPixelWidth || cam.pixelHeight != _lastPixelHeight))
    {
      setUp();
      _lastOrthographicSize = cam.orthographicSize;
      _lastPixelWidth = cam.pixelWidth;
      _lastPixelHeight = cam.pixelHeight;
      _setUp = true;
    }
  }
  
  /// <summary>
  /// Automaticaly calculate the correct scale of the game object
  /// </summary>
  private void setUp()
  {
  	//Automaticaly find a camera if there isn't any
  	if (cam == null) 
  	{
  		cam = Camera.main;

  	}


  	if (cam != null) 
  	{
  		//Calculate the new scale
      if(this.transform.parent==null)
      {
        customLocalScale = new Vector3
        (
          ((int)(((cam.orthographicSize * 2000) * cam.aspect) / cam.pixelWidth)/1000.0f) ,
          ((int)((cam.orthographicSize * 2000) / cam.pixelHeight)/1000.0f )  ,
          _transform.localScale.z 
        );
      }else
      {
        tempVect=new Vector3
        (
          ((int)(((cam.orthographicSize * 2000) * cam.aspect) / cam.pixelWidth)/1000.0f) ,
          ((int)((cam.orthographicSize * 2000) / cam.pixelHeight)/1000.0f )  ,
          _transform.localScale.z 
        );

        tempVect.x=tempVect.x/this.transform.parent.localScale.x;
        tempVect.y=tempVect.y/this.transform.parent.localScale.y;
        tempVect.z=tempVect.z/this.transform.parent.localScale.z;
        customLocalScale=tempVect;
      }

  		//Set the new scale
  		transform.localScale = customLocalScale;
  	}
  }
}
