/*
 * Carries the login form's input: user and password with validation messages, the resulting
 * credential, a return URL, and an encrypted local-data payload. The LocalData setter decrypts
 * that payload with AES, and LocalDataObject parses the decrypted text as JSON on first read.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Security
{
    public class AutenticacaoLoginContract
    {

        private string _localData = null;
        private object _localDataObject = null;

        [Display(Name = "Usuário", Description = "Usuário")]
        [Required(ErrorMessage = "O campo \"usuário\" é de preenchimento obrigatório.")]
        public string Usuario { get; set; }

        [Display(Description = "Senha")]
        [Required(ErrorMessage = "O campo \"senha\" é de preenchimento obrigatório.")]
        [DataType(DataType.Password)]
        public string Senha { get; set; }

        public UserCredential Credential { get; set; }

        public string LocalData
        {
            get
            {
                return _localData;
            }
            set
            {
                // A null or empty value leaves any earlier decrypted text in place instead of
                // clearing it.
                if (!string.IsNullOrEmpty(value))
                    _localData = AESCryptor.Decrypt(value, "<LOCAL_DATA_AES_KEY>");
            }
        }

        public object LocalDataObject
        {
            get
            {
                // Caches the first non-null parse, so later LocalData changes are not reflected; a
                // null result is not cached and is retried on the next read.
                return _localDataObject ?? (_localDataObject = !String.IsNullOrEmpty(LocalData) ? JsonConvert.DeserializeObject(LocalData) : null);
            }
        }

        public string ReturnUrl { get; set; }
    }
}
