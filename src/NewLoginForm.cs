/*
 * Login panel that fills in ID, password and nickname from PlayerPrefs in the first LateUpdate
 * after ShowWithInit. Login checks the three fields and passes ID and password to
 * LoginManager.FindChinaID. On result code 1 it saves the entries under the keys it reads back
 * later and calls AccountLogin; any other code shows the wrong-input popup. Showing and closing
 * set MyAndroidBackKey.isInactive in pairs, and ShowMember swaps to the sign-up form.
 */
using UnityEngine;

public class NewLoginForm : MonoBehaviour
{
		public NewMemberForm memberForm;
		public UIInput inputID;
		public UIInput inputPass;
		public UIInput inputNick;

		public MyPopupInfo popBlankInput;
		public MyPopupInfo popWrongInput;
		public GameObject objCenter;

		string id = string.Empty;
		string pass = string.Empty;
		string nick = string.Empty;
		bool isEnable = false;
		bool isUpdate = false;

		/// <summary>
		/// Re-reads activeSelf on each get, since the cached flag is otherwise set only by OnEnable
		/// and OnDisable.
		/// </summary>
		public bool isEnabled {
				get {
						if (this.gameObject.activeSelf != isEnable) {
								isEnable = this.gameObject.activeSelf;
						}
						return isEnable;
				}
		}

		void OnEnable ()
		{
				isEnable = true;
		}

		void OnDisable ()
		{
				isEnable = false;
		}

	void LateUpdate ()
		{
				if (Input.GetKeyDown (KeyCode.Escape)) {
						CloseForm ();
				}

				// Runs every frame but does work only once per ShowWithInit, because UpdateLabel
				// clears isUpdate before filling the fields.
				UpdateLabel ();
		}

		void UpdateLabel ()
		{
				if (isUpdate == false) {
						return;
				}
				isUpdate = false;

				// login id
				if (inputID != null) {
						if (PlayerPrefs.HasKey ("GallafenLogin")) {
								inputID.value = PlayerPrefs.GetString ("GallafenLogin");
						}
						inputID.selectOnTab = inputPass.gameObject;
				}

				// login password
				if (inputPass != null) {
						if (PlayerPrefs.HasKey ("GallafenPass")) {
								inputPass.value = PlayerPrefs.GetString ("GallafenPass");
						}
						inputID.selectOnTab = inputPass.gameObject;
				}

				// login nick
				if (!string.IsNullOrEmpty (inputID.value) && inputNick != null) {
						// Nicknames are stored per ID: ID "abc" reads the key "Nick abc".
						string key = string.Format ("Nick {0}", inputID.value);
						if (PlayerPrefs.HasKey (key)) {
								inputNick.value = PlayerPrefs.GetString (key);
						}
				}

				// member id input to nick input
				if (inputPass != null) {
						// Completes the tab order: ID, then password, then nickname.
						inputPass.selectOnTab = inputNick.gameObject;
				}
		}

		public void ShowWithInit ()
		{
				this.gameObject.SetActive (true);
				MyAndroidBackKey.isInactive = true;
				// Defers the prefill to the next LateUpdate.
				isUpdate = true;
		}

		public void SumbmitID ()
		{
				// Refills the nickname when the ID is submitted, using the same per-ID key as
				// UpdateLabel.
				if (inputID.value != null && inputNick != null) {
						string key = string.Format ("Nick {0}", inputID.value);
						if (PlayerPrefs.HasKey (key)) {
								inputNick.value = PlayerPrefs.GetString (key);
						}
				}
		}

		public void CloseForm ()
		{
				this.gameObject.SetActive (false);
				MyAndroidBackKey.isInactive = false;
		}

		public void ShowMember ()
		{
				CloseForm ();
				if (memberForm != null) {
						memberForm.ShowWithInit ();
				}
		}

		public void Login ()
		{
				if (inputID != null) {
						id = inputID.value;
				}
				if (inputPass != null) {
						pass = inputPass.value;
				}
				if (inputNick != null) {
						nick = inputNick.value;
				}

				// All three fields must be non-empty; a blank one shows the popup, and nothing is
				// sent.
				if (string.IsNullOrEmpty (id) || string.IsNullOrEmpty (pass) || string.IsNullOrEmpty (nick)) {

						if (popBlankInput != null) {
								MyPopupDialog popup = popBlankInput.SetInfo (objCenter, delegate() {
								}, null);
						}

						return;
				}

				if (LoginManager.Instance != null) {
						LoginManager.Instance.FindChinaID (id, pass, delegate(int resultCode) {
								if (resultCode == 1) {
										Debug.Log ("Login Success");
										CloseForm ();

										// UpdateLabel reads these keys, so the next ShowWithInit
										// fills in the same entries.
										PlayerPrefs.SetString ("GallafenLogin", id);
										PlayerPrefs.Save ();
										PlayerPrefs.SetString ("GallafenPass", pass);
										PlayerPrefs.Save ();
										PlayerPrefs.SetString (string.Format ("Nick {0}", id), nick);
										PlayerPrefs.Save ();
										PlayerPrefs.SetString ("MyUID", id);
										PlayerPrefs.Save ();

										LoginManager.Instance.AccountLogin (id, nick);
								} else {
										Debug.Log ("Login failed.");

										if (popWrongInput != null) {
												MyPopupDialog popup = popWrongInput.SetInfo (objCenter, delegate() {
												}, null);
										}
								}
						});
				}
		}
}
