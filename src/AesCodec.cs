using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Security
{
	/// <summary>
	/// AES-CBC strings in PlayerPrefs, stored as Base64(IV + ciphertext). The key is the SHA-256 of
	/// the device id, so a record only decrypts on the device that wrote it.
	/// </summary>
	public class AesCodec : MonoBehaviour {

		public void EncryptStringToPlayerPrefs_AesB64(string text, string key){
			using (Aes aes = CreateAes ()) {
				aes.GenerateIV ();
				byte[] plain = Encoding.UTF8.GetBytes (text);
				byte[] cipher;
				using (ICryptoTransform enc = aes.CreateEncryptor ()) {
					cipher = enc.TransformFinalBlock (plain, 0, plain.Length);
				}
				byte[] all = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy (aes.IV, 0, all, 0, aes.IV.Length);
				Buffer.BlockCopy (cipher, 0, all, aes.IV.Length, cipher.Length);
				PlayerPrefs.SetString (key, Convert.ToBase64String (all));
			}
		}

		// string.Empty when the key is unset or the value does not decrypt.
		public string DecryptStringToPlayerPrefs_AesB64(string key){
			if (!PlayerPrefs.HasKey (key)) {
				return string.Empty;
			}
			try {
				byte[] all = Convert.FromBase64String (PlayerPrefs.GetString (key));
				using (Aes aes = CreateAes ()) {
					int ivLen = aes.BlockSize / 8;
					if (all.Length <= ivLen) {
						return string.Empty;
					}
					byte[] iv = new byte[ivLen];
					Buffer.BlockCopy (all, 0, iv, 0, ivLen);
					using (ICryptoTransform dec = aes.CreateDecryptor (aes.Key, iv)) {
						return Encoding.UTF8.GetString (dec.TransformFinalBlock (all, ivLen, all.Length - ivLen));
					}
				}
			} catch (FormatException) {
				return string.Empty;
			} catch (CryptographicException) {
				return string.Empty;
			}
		}

		private Aes CreateAes(){
			Aes aes = Aes.Create ();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (SHA256 sha = SHA256.Create ()) {
				aes.Key = sha.ComputeHash (Encoding.UTF8.GetBytes (SystemInfo.deviceUniqueIdentifier));
			}
			return aes;
		}
	}
}
