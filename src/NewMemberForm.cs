/*
 * Sign-up panel. SignUp checks that ID, password and nickname are non-empty, then sends ID and
 * password to LoginManager.RegisterChinaID. Result code 1 closes the form, logs in with
 * AccountLogin and saves the same PlayerPrefs keys that NewLoginForm fills in from. Code 2 shows
 * popWrongInput, and any other code shows popFailInput.
 */
using UnityEngine;

public class NewMemberForm : MonoBehaviour
{
		public NewLoginForm loginForm;
		public UIInput inputID;
		public UIInput inputPass;
		public UIInput inputNick;

		public MyPopupInfo popBlankInput;
		public MyPopupInfo popWrongInput;
		public MyPopupInfo popFailInput;
		public GameObject objCenter;

		string id = string.Empty;
		string pass = string.Empty;
		string nick = string.Empty;
		bool isEnable = false;

		/// <summary>
		/// Same sync as NewLoginForm.isEnabled: the cached flag follows activeSelf on each read.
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
						// Escape closes this form and reopens the login form when one is assigned.
						CloseAndLogin ();
				}
		}

		public void ShowWithInit ()
		{
				this.gameObject.SetActive (true);
				MyAndroidBackKey.isInactive = true;
		}

		public void CloseForm ()
		{
				this.gameObject.SetActive (false);
				MyAndroidBackKey.isInactive = false;
		}


		public void CloseAndLogin ()
		{
				CloseForm ();
				if (loginForm != null) {
						loginForm.ShowWithInit ();
				}
		}
			
		public void SignUp ()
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

				if (string.IsNullOrEmpty (id) || string.IsNullOrEmpty (pass) || string.IsNullOrEmpty (nick)) {

						if (popBlankInput != null) {
								MyPopupDialog popup = popBlankInput.SetInfo (objCenter, delegate() {
								}, null);
						}
						return;
				}

				if (LoginManager.Instance != null) {
						LoginManager.Instance.RegisterChinaID (id, pass, delegate(int resultCode) {
				
								if (resultCode == 1) {
										Debug.LogError ("Sign Up Success");
										CloseForm ();
					
										// Here AccountLogin runs before the entries are saved, the
										// reverse of the order in NewLoginForm.Login.
										LoginManager.Instance.AccountLogin (id, nick);

										PlayerPrefs.SetString ("GallafenLogin", id);
										PlayerPrefs.Save ();
										PlayerPrefs.SetString ("GallafenPass", pass);
										PlayerPrefs.Save ();
										PlayerPrefs.SetString (string.Format ("Nick {0}", id), nick);
										PlayerPrefs.Save ();
										PlayerPrefs.SetString ("MyUID", id);
										PlayerPrefs.Save ();

								} else if (resultCode == 2) {
										// The log marks code 2 as an ID that already exists.
										Debug.LogError ("ID is already.");

										if (popWrongInput != null) {
												MyPopupDialog popup = popWrongInput.SetInfo (objCenter, delegate() {
												}, null);
										}

								} else {
										Debug.LogError ("Sign Up failed.");
										if (popFailInput != null) {
												MyPopupDialog popup = popFailInput.SetInfo (objCenter, delegate() {
												}, null);
										}
								}
						});
				}
		}
}
