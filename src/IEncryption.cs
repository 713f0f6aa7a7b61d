/*
 * Encrypts text with a secret; TryDecrypt reports success and outputs the plaintext.
 */
using UnityEngine;

public interface IEncryption
{
    string Encrypt(string plainText, string secret);
    bool TryDecrypt(string cipherText, string secret, out string plainText);
}
