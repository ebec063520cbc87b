/*
 * Posts the player's score to a remote high-score service and fills the result layer with the
 * tables it returns. Each time the layer is enabled, or Retry is pressed, PostHighscore first
 * fetches a token. It then encrypts a timestamp, the name from the name layer and the current
 * points with a key derived from that token, and posts the result. On an "OK" reply it rebuilds
 * the entries under each score base and switches to the result layer. Any other outcome shows an
 * error and reveals Retry.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class PostScore2LayerBehaviour : LayerBehaviour {

	private const string initPostHighscoreURL = "http://scores.example/FlappingCandyBirdSaga/scores/initPost/"; // be sure to add a trailing slash on the URL
	private const string postHighscoreURL = "http://scores.example/FlappingCandyBirdSaga/scores/post/"; // be sure to add a trailing slash on the URL
		
	private const string strPleaseWait = "POSTING...";
	private const string strFailed = "CONNECTION ERROR";

	public static GameObject instance;
	
	public fgSpriteMesh smRetry;
	public fgSpriteTextMesh stmMessage;
	public GameObject highScoreEntryPrefab;
	
	/// <summary>
	/// True from the start of a post until the coroutine finishes; BackPushed ignores presses while
	/// it is set.
	/// </summary>
	bool posting;
	
	public override void BackPushed() {
		if (!posting) {
			instance.SetActive(false);
			PostScoreLayerBehaviour.instance.SetActive(true);
		}
	}
	
	// Use this for initialization
	void Start () {
		instance = this.gameObject;
		smRetry.OnButtonClicked+=OnRetryClick;
		instance.SetActive(false);
	}
	
	public void OnEnable() {
		base.OnEnable();
		posting = true;
		stmMessage.Text = strPleaseWait;
		smRetry.gameObject.SetActive(false);
		StartCoroutine(PostHighscore());
	}
	
	public void OnRetryClick(GameObject o) {
		GameBehaviour.instance.sndSelect.Play();
		posting = true;
		stmMessage.Text = strPleaseWait;
		smRetry.gameObject.SetActive(false);
		StartCoroutine(PostHighscore());
	}
	
	private const string secretPass = "SECRET_PASS_PLACEHOLDER";
	
	
	/// <summary>
	/// Writes the whole input through a Rijndael encryptor with the library's default mode and
	/// padding; closing the CryptoStream flushes the final padded block before the buffer is read.
	/// </summary>
	public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
     {
         MemoryStream ms = new MemoryStream();
         Rijndael alg = Rijndael.Create();
         alg.Key = Key;
         alg.IV = IV;
         CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
         cs.Write(clearData, 0, clearData.Length);
         cs.Close();
         return ms.ToArray();
     }

     /// <summary>
     /// The key is the SHA-256 hash of the password followed by the class constant, giving 32
     /// bytes, and the IV is the first 16 of those bytes; the text is read as ASCII and the cipher
     /// bytes are returned as Base64.
     /// </summary>
     public static string Encrypt(string clearText, string Password)
     {
         byte[] clearBytes = System.Text.Encoding.ASCII.GetBytes(clearText);
         SHA256 sha = SHA256Managed.Create();
         byte[] Key = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(Password+secretPass));
         byte[] IV = new byte[16];
         Array.Copy(Key, IV, 16);
         byte[] encryptedData = Encrypt(clearBytes, Key, IV);
         return Convert.ToBase64String(encryptedData);
     }
	 
	IEnumerator PostHighscore() {
		bool success = false;
		WWW www = new WWW(initPostHighscoreURL);
		yield return www;
		string hash = www.text;
		
		// An empty reply from the first request skips the post and ends in the failure branch.
		if (hash.Length>0) {
	        // Ticks count 100-nanosecond units, so dividing by 10,000,000 gives whole seconds; the
	        // fields are joined as seconds|name|points.
	        string data = ((DateTime.Now.Ticks)/10000000)+"|"+PostScoreLayerBehaviour.instance.GetComponent<PostScoreLayerBehaviour>().UserName+"|"+PointsBehaviour.instance.Points;			
			data = Encrypt(data,hash);
			
			WWWForm form = new WWWForm();
			form.AddField("data",data);
			www = new WWW(postHighscoreURL, form);
			yield return www;
		
			// The reply is line based. The first line must be exactly "OK". The later lines form
			// sections, each opened by a "-" line and then a line holding the player's rank in
			// that table, followed by rank|name|score rows.
			string[] result = www.text.Split('\n');
			success = result[0]=="OK";
			
			if (success) {
				PostScoreResultLayerBehaviour resultLayer = PostScoreResultLayerBehaviour.instance.GetComponent<PostScoreResultLayerBehaviour>();
				foreach(Transform _base in resultLayer.scoreBases) {
					while (_base.childCount>0) DestroyImmediate(_base.GetChild(0).gameObject);
				}
		
				Transform scoreBase = resultLayer.scoreBases[0];
				int idx=-1;
		
				int scorePos=0;
				float ypos = -0.65f;
				for (int i=1; i<result.Length; i++) {
					// A "-" moves to the next score base and resets the row height; ++i consumes
					// the following line as the rank to highlight.
					if (result[i]=="-") {
						idx++;
						ypos = -0.65f;
						scoreBase = resultLayer.scoreBases[idx];
						scorePos = int.Parse(result[++i]);
					} else {
						string[] line = result[i].Split('|');
						if (line.Length==3) {
							GameObject obj = (GameObject)Instantiate(highScoreEntryPrefab);
							obj.transform.parent = scoreBase;
							obj.transform.localPosition = new Vector3(-2.5f,ypos,0);
							fgSpriteTextMesh sm = obj.GetComponent<fgSpriteTextMesh>();
							sm.Text = line[0]+". "+line[1];
							sm.SpriteCamera = stmMessage.SpriteCamera;
							sm = obj.transform.GetChild(0).GetComponent<fgSpriteTextMesh>();
							sm.Text = line[2];
							sm.SpriteCamera = stmMessage.SpriteCamera;
		
							// The row whose rank equals the section's player rank is stored so the
							// result layer can flash it.
							if (int.Parse(line[0])==scorePos) {
								resultLayer.scorePositions[idx] = obj.transform;
							}
		
							// Rows stack downward 0.4 units apart, starting at -0.65.
							ypos-=0.4f;
						}
					}
				}
			}
		}
		
		posting = false;
		if (success) {
			instance.SetActive(false);
			PostScoreResultLayerBehaviour.instance.SetActive(true);
		} else {
			stmMessage.Text = strFailed;
			smRetry.gameObject.SetActive(true);
		}
	}
}
