/*
 * Drives the fox on the overworld map. Axis input pushes its rigidbody and sets the animator
 * direction, holding Space spawns an orb steered by the mouse, and zone triggers feed the name and
 * info shown in the GUI. Standing in the "Gate of Origin" zone offers a button that loads the
 * "World" scene.
 */
using UnityEngine;

[System.Serializable]
public class OverworldFox : MonoBehaviour {
	protected Animator animator;
	protected string zone_name;
	protected string zone_info;

	public GameObject fx_orb;
	protected GameObject orb_instance;
	protected bool using_orb;

	public OverworldFox () {}

	public void Start ( ){
		animator = GetComponent<Animator>();
		animator.speed = 0.3f;
		zone_name = "?";
		zone_info = "???";
	}
	
	public void FixedUpdate ( ){
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		float speed = 25.0f;
		
		Vector2 direction = new Vector2 (0f, 0f);
		
		if ( h > 0 ){
			animator.SetInteger("direction", 0);
			direction.x = speed;
		}
		else if ( h < 0 ){
			animator.SetInteger("direction", 2);
			direction.x = 0-speed;
		}
		
		// Vertical input is checked last, so on a diagonal the animator faces up or down.
		if ( v > 0 ){
			animator.SetInteger("direction", 1);
			direction.y = speed;
		}
		else if ( v < 0 ){
			animator.SetInteger("direction", 3);
			direction.y = 0-speed;
		}
		
		rigidbody2D.AddForce(direction);
		
		
		// Aura Orb,	wheeee!
		
		float off_x = Input.GetAxis("Mouse X");
		float off_y = Input.GetAxis("Mouse Y");
		
		// Compares with the previous step's key state. The press step spawns the orb with a random
		// push of up to 400 per axis, each held step adds mouse movement times 200, and the
		// release step destroys the orb.
		bool orb_was = using_orb;
		using_orb = Input.GetKey(KeyCode.Space);
		if ( using_orb ){
			if ( !orb_was ){
				orb_instance = (GameObject)Instantiate(fx_orb, transform.position, transform.rotation);
				direction = new Vector2(Random.Range(-400,400), Random.Range(-400,400));
				orb_instance.rigidbody2D.AddForce(direction);
			}
			int strength = 200;
			direction = (new Vector2(off_x, off_y))*strength;
			orb_instance.rigidbody2D.AddForce(direction);
		}
		else if ( orb_was ){
			Destroy( orb_instance );
		}
	}
	
	public void OnTriggerStay2D ( Collider2D other ){
		if ( other.tag == "Zone" ){
			ZoneInfo data = (ZoneInfo)other.gameObject.GetComponent("ZoneInfo");
			zone_name = data.zone_name;
			zone_info = data.zone_info;
		}
	}
	
	public void OnGUI ( ){
		GUI.Box ( new Rect(400, 0, 200, 50), "~ Overworld Map, Mockup ~");
		GUI.Box ( new Rect(0, 0, 250, 50), zone_name);
		GUI.Box ( new Rect(0, 50, 250, 50), zone_info);
		if ( zone_name == "Gate of Origin" ){
			if ( GUI.Button (new Rect(0, 200, 250, 50), "Enter This Land") ){
				Application.LoadLevel("World");
			}
		}
	}
}
