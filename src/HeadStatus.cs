/*
 * Floating notice text that moves only after BeginShow. Init picks a random quadratic Bezier path,
 * then colours and styles the TextMesh by notice type and starts a sTween fade. Update then keeps
 * the text facing the camera and moves it along the curve. Once the material alpha is zero, STATUS
 * notices are hidden through EffectManager and all others are destroyed.
 */
using UnityEngine;


public class HeadStatus : MonoBehaviour 
{
	private TextMesh showText;
	public NoticeType noticeType;
	
	/*for Bezier Curve Delay time*/
	private Vector3 startPoint;
	private Vector3 controlPoint;
	private Vector3 endpoint;
	private Vector3 curve;
	private float BezierTime;
	
	
	private bool isBeginShow = false;

	private Transform myTransform;
	private Transform cameraTransform;
	
	
	public string text
	{
		get{return showText.text;}
		set{showText.text = value;} 
	}
	
	void Awake()
	{
		showText = gameObject.GetComponent<TextMesh>();
		myTransform = transform;
		cameraTransform = Camera.main.transform;
		myTransform.forward = cameraTransform.forward;
	}
	
	
	void Start () 
	{
	}
	
	
	void Update () 
	{
		if (!isBeginShow)
		{
			return;	
		}
		
		myTransform.forward = cameraTransform.forward;
		
		if(gameObject.renderer.material.color.a == 0)
		{
			if(noticeType == NoticeType.STATUS)
			{
				EffectManager.Hide(gameObject, 0);
			}
			else
			{
				Destroy(gameObject);
			}
			return;
		}
		
	
		// Doubling the step brings the curve parameter to 0.3 after about 0.15 seconds, after
		// which the text stops moving, so only the first 30% of the path is traced.
		BezierTime += 2*Time.deltaTime;
		
		if(BezierTime <0.3f)
		{
			curve = (1 - BezierTime ) * (1 - BezierTime ) * startPoint + 2 * BezierTime * (1 - BezierTime)*controlPoint + BezierTime*BezierTime *endpoint;
			transform.position = curve;
		}
	}
	
	
	
	void Init()
	{
		startPoint = transform.position;
	
		curve = Vector3.zero;
		
		// Integer Random.Range leaves out the maximum, so this is 1 to 3, one value per direction
		// below.
		int randomControlPoint = Random.Range(1,4);
		Vector3 controlpoint = Vector3.right;
		switch(randomControlPoint)
		{
		case 1:
			controlpoint  = Vector3.right;
			break;
		case 2:
			controlpoint  = Vector3.left;
			break;
		case 3:
			controlpoint  = Vector3.forward;
			break;
		}
		
				
		controlpoint +=  transform.position + new Vector3(Random.Range(-1f,1f),Random.Range(1f,2f),Random.Range(-1f,1f));
		
		// The control point sits straight above the start at the endpoint's height, so the text
		// first rises and then drifts sideways.
		controlPoint = new Vector3(startPoint.x,controlpoint.y,startPoint.z);
		endpoint = controlpoint;
		
		BezierTime = 0;
		
		
		Color color = Color.white;
		
		switch(noticeType)
		{
		case NoticeType.DAMAGE:
			color = new Color(224f/255f,151f/255f,23f/255f,1);
			break;
		case NoticeType.DAMAGE_BY_ENEMY:
			color = Color.white;
			break;
		case NoticeType.DAMAGE_BY_REFLECT:
			color = Color.red;
			break;
		case NoticeType.HEAL:
			color = new Color(0,1,0,1);	
			text = "+" + text;
			break;
		case NoticeType.STATUS:
			color = Color.white;
			break;
		case NoticeType.EXP:
			color = Color.cyan;
			break;
		}
		
		showText.renderer.material.color = color;
		showText.fontStyle = FontStyle.Bold;
		sTween.fadeTo(gameObject,0.6f,1.1f);
	}
	
	
	public void BeginShow()
	{
		Init();
		isBeginShow = true;
	}
}
