/*
 * Draws a full screen loading overlay with a logo banner, a loading or downloading header, and a
 * row of five stars that spin one after another. Setting State drives Visible, which enables the
 * component and swaps the main camera's culling mask between the two layer sets. StartLoading,
 * StartDownloading and Stop are the public entry points. Update advances a shared rotation angle
 * that OnGUI turns into which star spins and by how much.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LoadingOverlay : MonoBehaviour
{
	public Texture2D loadingHeader;
	public Texture2D downloadingHeader;
	public Texture2D starTexture;
	public Texture2D elreviaLogo;
	public LayerMask loadingLayers;
	public LayerMask nonLoadingLayers;

	private Texture2D LoadingHeader
	{
		get { return loadingHeader; }
	}

	private Texture2D DownloadingHeader
	{
		get { return downloadingHeader; }
	}

	private Texture2D StarTexture
	{
		get { return starTexture; }
	}

	private Texture2D ElreviaLogo
	{
		get { return elreviaLogo; }
	}

	private float StarRotationDegrees
	{
		get { return mStarRotationDegrees; }
		set { mStarRotationDegrees = value; }
	}

	private LoadingState State
	{
		get
		{
			return mState;
		}
		set
		{
			mState = value;
			if (value != LoadingState.None)
			{
				Visible = true;
			}
			else
			{
				Visible = false;
			}
		}
	}

	public bool ShowElreviaLogo
	{
		get { return mShowElreviaLogo; }
		set { mShowElreviaLogo = value; }
	}

	public bool Visible
	{
		get { return enabled; }
		set
		{
			// Resets the star angle only on a hidden to shown transition, so switching from
			// loading to downloading keeps the animation running.
			if (value && value != enabled)
			{
				StarRotationDegrees = 0;
			}

			// Disabling the component also stops Update and OnGUI, so nothing is drawn or animated
			// while hidden.
			enabled = value;
			if (value)
			{
				Camera.main.cullingMask = loadingLayers;
			}
			else
			{
				Camera.main.cullingMask = nonLoadingLayers;
			}
		}
	}

	protected void Start()
	{
		// Goes through the setter, so the overlay starts hidden with nonLoadingLayers applied to
		// the main camera.
		State = LoadingState.None;
		ShowElreviaLogo = true;
	}

	protected void Update()
	{
		StarRotationDegrees += _STAR_ROTATION_RATE * Time.deltaTime;
		// 1800 is five stars times 360 degrees; at 720 degrees per second one pass over all five
		// stars takes 2.5 seconds.
		if (StarRotationDegrees > 1800)
		{
			StarRotationDegrees -= 1800;
		}
	}

	protected void OnGUI()
	{
		float currentHeightOffset = 0.0f;

		//ElreviaLogo is the background image
		float logoHeight = (float)ElreviaLogo.height / ElreviaLogo.width * Screen.width;
		// The logo is scaled to full screen width, keeping its aspect ratio, e.g. a 1024 by 512
		// logo on an 800 wide screen is 400 tall; the offset advances even when the logo is not
		// shown.
		if (ShowElreviaLogo)
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, logoHeight), ElreviaLogo, ScaleMode.ScaleToFit);
		}
		currentHeightOffset += logoHeight;

		Texture2D headerImage = null;
		
		switch (State)
		{
			case LoadingState.Download:
				headerImage = DownloadingHeader;
				break;
			case LoadingState.Loading:
				headerImage = LoadingHeader;
				break;
		}
		
		if (headerImage != null)
		{
			// The header is a quarter of the logo height, e.g. 100 for a 400 tall logo, takes its
			// width from its own aspect ratio and is centred horizontally.
			float imageHeight = logoHeight / 4;
			float imageWidth = (float)headerImage.width / headerImage.height * imageHeight;
			GUI.DrawTexture(new Rect(Screen.width / 2 - imageWidth / 2, currentHeightOffset, imageWidth, imageHeight), headerImage, ScaleMode.ScaleToFit);
		}

		Rect starRect = new Rect();
		// Five stars, each a sixth of the screen width and starting half a star in, leave half a
		// star of margin on each side; on a 600 wide screen they span 50 to 550 and sit on the
		// bottom edge.
		starRect.width = Screen.width / 6;
		starRect.height = (float)StarTexture.height / StarTexture.width * starRect.width;
		starRect.x = starRect.width / 2;
		starRect.y = Screen.height - starRect.height;

		Matrix4x4 prevMatrix = GUI.matrix;
		for (int i = 0; i < 5; ++i)
		{
			// Only the star whose 360 degree slice contains the angle spins, e.g. at 500 degrees
			// star 1 is rotated by 140 while the others stay upright.
			bool isCurrent = StarRotationDegrees > (i * 360) && StarRotationDegrees < (i + 1) * 360;
			if (isCurrent)
			{
				float rotationDegrees = StarRotationDegrees % 360;
				Vector3 starCenter = new Vector3(starRect.xMin + starRect.width * 0.5f, starRect.yMin + starRect.height * 0.5f, 0);
				GUIUtility.RotateAroundPivot(rotationDegrees, starCenter);
			}
			GUI.DrawTexture(starRect, StarTexture, ScaleMode.ScaleToFit);
			if (isCurrent)
			{
				// Restores the saved matrix so the rotation does not carry over to the following
				// stars.
				GUI.matrix = prevMatrix;
			}
			starRect.x += starRect.width;
		}
	}

	public void StartLoading()
	{
		State = LoadingState.Loading;
	}

	public void StartDownloading()
	{
		State = LoadingState.Download;
	}

	public void Stop()
	{
		State = LoadingState.None;
	}

	private enum LoadingState
	{
		None,
		Loading,
		Download,
	}

	// degrees to rotate per second
	private static float _STAR_ROTATION_RATE = 720;

	private float mStarRotationDegrees;
	private LoadingState mState;
	private bool mShowElreviaLogo;
}
