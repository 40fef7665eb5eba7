/*
 * Loads one fixed test certificate together with its private key from an embedded PKCS#12 blob.
 * The HTTPS server in the app store tests presents it, and the certificate tests validate it. Each
 * Create call returns a new X509Certificate2 object for the same certificate, so thumbprints
 * compare equal across calls.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace VisuNetCC.Tests.Communication
{
    /// <summary>
    /// A self-signed certificate for CN=rm1.example with its key (RSA 1024, valid 2000 to 2125), made outside
    /// the test: Mono 6.8 has no CertificateRequest to make one in it.
    /// </summary>
    internal static class TestCertificate
    {
        /// <summary>
        /// Base64 text of the PKCS#12 file holding the certificate and its key. Create decodes it
        /// with its password, and every thumbprint the tests compare comes from it.
        /// </summary>
        private const string Pfx =
            "MIIF4AIBAzCCBaYGCSqGSIb3DQEHAaCCBZcEggWTMIIFjzCCAncGCSqGSIb3DQEHBqCCAmgwggJkAgEAMIICXQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMw"
            + "DgQIx2aAe2SSLvkCAggAgIICMKepGQr2nVImxYUmReK2UM3gLnIccE5N20OvaTPPWjTULPRsqshqQajPUFPXBh0IlkE/ysmTYEIohIRZS7vJnVIbe7X67YkV"
            + "mNQt5F5FrAIO2FBhg8wMmCpOgTneEO7SAv0vot16xmiDvzbOC+MnJ6XotqVobrFOEhoYCu6WPFKF8EIvnx7pgqFGWrge4zUk2gX+DPfGRqRTByt40NT0EAiT"
            + "NaGQHTMepC+vnl/FtgdthdgeFnAMrqHNdDhmjYhESj6TPwObX707gMRpfvElKQK8Kq1iJi2AQ9UjuXfyu8OHzHYSsPX14otI3F2mns813lB1c7Ik1h3dLmpJ"
            + "7w0a8dma/yLtKnFs5w65fRk+mVJhZ3GuSIVUv6CO+HLubOw5/zbDptCoU0pXiQn5wGQxrcxuchM32tLiKHf6PprVI1mgLT2kUPaKd+vfvqYn+/eKF5T5lMaC"
            + "dZ6SYFFPkWlVuipYA42mCZm5hjsxD+rqq99KqZgChYn8jpru9kcbpD6oBWjnAMoPvvqoC8wonbLPkCf0mQP0ck4jFNWUarThaDzRwr8Sb8TkrtFZhx44V66r"
            + "ICy+LjthAKndwriLLO/SdLcrNzEQkmdyjCd7uiRkQR+nFiHrwIyE7gLZt2rYV0yXm/S6mKdP/8W7HHdE7QKdEktrf4RSMGx/4WITkUwdn3dKhjrrJ+OIGyip"
            + "fXBB5ZkBHJBq9WPENwLLJ+p6XTDBtKfryI5gw1vj/k78eme4lBSfMIIDEAYJKoZIhvcNAQcBoIIDAQSCAv0wggL5MIIC9QYLKoZIhvcNAQwKAQKgggKmMIIC"
            + "ojAcBgoqhkiG9w0BDAEDMA4ECGl+TinUHa27AgIIAASCAoAk/2YjLueZe6G6kL3Wms42U+chbZ6AVolBQ3Xiitf7UDLhqnsH2hYv++n0IHbQ+S6M0pqsX1Kz"
            + "uyG87lnG947ghtMfxbNVy1lyC1eApGZGTppHyskDxchX9h7oHggio2r5qPqPqWqhUH9V89zUqTE26nXvxv5mphzPXUz5RFXtj7WObyrCqpw5JgmtkCFZym5G"
            + "2zJ9WObvdc+wdkjss1vRQ9YNFS27VGv+RRLoCo9gzd3vUmWnYWyhA0kicjyBR/3eLw53/omdhzkoK+/2YiWeyOoqRXU4vbPvdCWerLJnpPTQ70d/wBUWRKER"
            + "vidwxulLwIiBo7PfzdlfNTfYLEb75AVX/hPi1BL4lFnuNooX6ZxTgI6j2MtpRhlupHJXEAWw/0FekYv/7jCLFk4KTbUpgsIrMoI/29VEFLDmbjm3O51gaL/B"
            + "E+HxdSRftx+aMN1/cZb0tioQOpv+ZK1BV9UagpqVTgJHF/erK+wuWKk16qyeCpforIg9paBdQ7TOLnX86e7Mq63407C96uoAJZVEMDK7LKQUIWuZSDOj7gu2"
            + "7lq/2jUELjusQPh6R2vGqd6lRjpBpLKWfXeEAWuv7XURZ4oTWFyCCQHUmERKG0a0p/7xeQFYBLgydV5jJpTPjPGhzfmevJzfWgb/spfPsh0gHpJ0WsIU03ZD"
            + "+h2VhyzctXZNg6+WmYfO2euBl+/SsafLY3KZ1mDXbrXQmdMyR12ndqIX7nzR/eUXHrYSktuafvr7nZAfoSGO2dLq8ZbHw2arUE4iNNOH7QveAdjjNfMinnx4"
            + "f7q/6ukDQkYIBJuk1XtC5gxsMx3C7HS46z/v/e5FXjX+LUv1j1oGznmi9rgLMTwwFQYJKoZIhvcNAQkUMQgeBgByAG0AMTAjBgkqhkiG9w0BCRUxFgQUQ2pN"
            + "yRcPu3eVWRAmt0Jse7tyga8wMTAhMAkGBSsOAwIaBQAEFK44xayTRNyrVFStkehC+kr5hX4FBAgmJ7ny+WfuHQICCAA=";

        /// <summary>
        /// Exportable marks the loaded private key as exportable. The key itself is what lets
        /// SslStream in ServeAsync act as a TLS server with this certificate.
        /// </summary>
        public static X509Certificate2 Create() => new X509Certificate2(Convert.FromBase64String(Pfx), "x", X509KeyStorageFlags.Exportable);
    }
}
