/*
 * Checks through the Local Security Authority API whether a Windows account holds the
 * SeServiceLogonRight ("Log on as a service") user right, and grants it when it is absent.
 * CheckLogonRights is the entry point. getRights resolves the account name to a SID with
 * LookupAccountName, opens the local LSA policy and enumerates the rights into a list. When the
 * right is missing, setRight opens the policy again and adds one right. Both helpers allocate the
 * SID with Marshal.AllocHGlobal and free it themselves before returning or throwing. getRights
 * reports failures as Win32Exception, while setRight returns a Win32 error code, zero meaning
 * success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using TracerX;

namespace Installer_form_application
{
    public class LogOnServiceUtility
    {
        private static readonly Logger Log = Logger.GetLogger("LogOnServiceUtility");
        //This variable would pass the permission to get all Policy object access rights.
        private static int access = (int)(LSA_AccessPolicy.POLICY_CREATE_ACCOUNT |
        LSA_AccessPolicy.POLICY_CREATE_PRIVILEGE |
        LSA_AccessPolicy.POLICY_CREATE_SECRET |
        LSA_AccessPolicy.POLICY_GET_PRIVATE_INFORMATION |
        LSA_AccessPolicy.POLICY_LOOKUP_NAMES |
        LSA_AccessPolicy.POLICY_NOTIFICATION |
        LSA_AccessPolicy.POLICY_SERVER_ADMIN |
        LSA_AccessPolicy.POLICY_SET_AUDIT_REQUIREMENTS |
        LSA_AccessPolicy.POLICY_SET_DEFAULT_QUOTA_LIMITS |
        LSA_AccessPolicy.POLICY_TRUST_ADMIN |
        LSA_AccessPolicy.POLICY_VIEW_AUDIT_INFORMATION |
        LSA_AccessPolicy.POLICY_VIEW_LOCAL_INFORMATION |
        LSA_AccessPolicy.POLICY_AUDIT_LOG_ADMIN);

        /// <param name="SystemName">Where do you want to open the Policy? You wanna open on local m/c or remote</param>
        /// <param name="ObjectAttributes">Specifies attributes to use for the new handle</param>
        /// <param name="DesiredAccess">Desired access level to the policy</param>
        /// <param name="PolicyHandle">returned policy handle</param>
        /// <returns>status code of the operation</returns>
        [DllImport("advapi32.dll")]
        private static extern UInt32
            LsaOpenPolicy(
            ref LSA_UNICODE_STRING SystemName,
            ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
            Int32 DesiredAccess,
            out IntPtr PolicyHandle);

        //This method is used to Add \ Assign  one or privileges(rights) to/on a specified Account

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern UInt32
             LsaAddAccountRights(
             IntPtr PolicyHandle,    // An open policy handle.
             IntPtr pSID,            // The target SID.
             LSA_UNICODE_STRING[] UserRights,    // The LSA_UNICODE_STRING array using which you can specify mutiple privileges
             UInt32 CountOfRights    // Count of Rightes
             );
        //This would free a SID that Windows allocated; the SID we grab here is in Marshal.AllocHGlobal memory
        [DllImport("advapi32.dll")]
        public static extern void FreeSid(IntPtr pSid);
        //This method basically retrieves the SID structure for the account that we pass
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LookupAccountName(
            string lpSystemName,
            string lpAccountName,
            IntPtr psid,
            ref int cbsid,
            StringBuilder domainName, ref int cbdomainLength, ref int use);

        [DllImport("advapi32.dll")]
        private static extern bool IsValidSid(
        [In] IntPtr pSid
        );

        /// <summary>
        /// Releases a handle from LsaOpenPolicy; both helpers close the handle once they are done
        /// with it.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern long
        LsaClose(
        IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        private static extern int GetLastError();

        /// <summary>
        /// Turns an NTSTATUS from the Lsa calls into a Win32 error code, 0 for success; each LSA
        /// result in this class passes through it before being checked.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern UInt32
            LsaNtStatusToWinError(
            UInt32 status);
        /// <summary>
        /// Frees the rights array that LsaEnumerateAccountRights allocates.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern UInt32 LsaFreeMemory(IntPtr Buffer);
        /// <summary>
        /// Returns through UserRightsPtr an LSA-allocated array of CountOfRights LSA_UNICODE_STRING
        /// entries, one per right held by the SID.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern UInt32 LsaEnumerateAccountRights(
        IntPtr PolicyHandle,
        IntPtr AccountSid,
        out IntPtr UserRightsPtr,
        out Int32 CountOfRights);

        /// <summary>
        /// Returns an all-zero attributes struct to pass to LsaOpenPolicy; setRight builds the same
        /// values inline.
        /// </summary>
        private static LSA_OBJECT_ATTRIBUTES CreateLSAObject()
        {
            LSA_OBJECT_ATTRIBUTES objAttrs = new LSA_OBJECT_ATTRIBUTES();
            objAttrs.Length = 0;
            objAttrs.RootDirectory = IntPtr.Zero;
            objAttrs.Attributes = 0;
            objAttrs.SecurityDescriptor = IntPtr.Zero;
            objAttrs.SecurityQualityOfService = IntPtr.Zero;

            return objAttrs;
        }

        /// <summary>
        /// Resolves the account to a SID and returns the names of the rights it holds, or an empty
        /// list when it holds none. The first LookupAccountName call passes a null SID and zero
        /// sizes only to learn the needed SID and domain buffer sizes. Its failure is expected and
        /// ignored, and the second call does the real lookup into buffers of those sizes.
        /// </summary>
        private IList<string> getRights(string accountName)
        {
            IList<string> lstRights = new List<string>();
            string accLogonRightsErrMsg = string.Empty;
            long retVal = 0;

            IntPtr sid = IntPtr.Zero;
            int sidSize = 0;
            StringBuilder domainName = new StringBuilder();
            int domainNameSize = 0;
            int sidNameUse = 0;

            // Change display name to account SID
            LookupAccountName(string.Empty, accountName, sid, ref sidSize, domainName, ref domainNameSize, ref sidNameUse);
            domainName = new StringBuilder(domainNameSize);
            sid = Marshal.AllocHGlobal(sidSize);
            if (!LookupAccountName(string.Empty, accountName, sid, ref sidSize, domainName, ref domainNameSize, ref sidNameUse))
            {
                retVal = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
                accLogonRightsErrMsg = "LookupAccountName failed: " + retVal;
                throw new Win32Exception((int)retVal, accLogonRightsErrMsg);
            }
            LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
            IntPtr policyHandle = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            int count = 0;
            LSA_OBJECT_ATTRIBUTES objAttrs = CreateLSAObject();

            // Open the policy on the local system with all access rights
            uint resultPolicy = LsaOpenPolicy(ref systemName, ref objAttrs, access, out policyHandle);
            retVal = LsaNtStatusToWinError(resultPolicy);
            // The SID is freed here before throwing, since the try/finally that frees it starts
            // only after the policy is open.
            if (retVal != 0)
            {
                Marshal.FreeHGlobal(sid);
                accLogonRightsErrMsg = string.Format("OpenPolicy failed: {0}.", retVal);
                throw new Win32Exception((int)retVal, accLogonRightsErrMsg);
            }
            try
            {
                // Enumerate the rights of the account.
                uint resultEnum = LsaEnumerateAccountRights(policyHandle, sid, out buffer, out count);
                retVal = LsaNtStatusToWinError(resultEnum);
                // Any nonzero code other than 2 becomes a Win32Exception; the finally block still
                // closes the handle and frees the SID.
                if (retVal != 0)
                {
                    if (retVal == 2)//Please Refer http://msdn.microsoft.com/en-us/library/windows/desktop/aa378778(v=vs.85).aspx for further information
                    {//No privileges Assigned
                        return new List<string>();
                    }
                    accLogonRightsErrMsg = string.Format("LsaEnumerateAccountRights failed: {0}", retVal);
                    throw new Win32Exception((int)retVal, accLogonRightsErrMsg);
                }
                // The buffer holds count LSA_UNICODE_STRING structs back to back, so the address
                // moves by the struct size each time. That is 16 bytes in a 64-bit process (two
                // 2-byte lengths, 4 bytes padding, an 8-byte pointer) and 8 bytes in a 32-bit one.
                long bufferLong = buffer.ToInt64();

                for (int i = 0; i < count; i++)
                {
                    LSA_UNICODE_STRING nativeAccountRight = (LSA_UNICODE_STRING)Marshal.PtrToStructure(new IntPtr(bufferLong), 
                        typeof(LSA_UNICODE_STRING));
                    string accountRight = Marshal.PtrToStringAuto(nativeAccountRight.Buffer);
                    lstRights.Add(accountRight);
                    bufferLong += Marshal.SizeOf(nativeAccountRight);
                }
                // The array was allocated by LSA, so it is released with LsaFreeMemory rather than
                // through Marshal.
                LsaFreeMemory(buffer);
            }
            finally
            {
                // Close the policy handle
                LsaClose(policyHandle);
                // Free memory allocated for the SID
                Marshal.FreeHGlobal(sid);
            }
            return lstRights;
        }


        /// <summary>
        /// Grants one named right to the account and returns the Win32 error code of the first step
        /// that fails, or 0. Unlike getRights it does not throw for API failures. A failed lookup
        /// returns GetLastWin32Error and a failed open returns its converted status; otherwise the
        /// converted result of LsaAddAccountRights is returned.
        /// </summary>
        private long setRight(string accountName, string privilegeName)
        {
            long retVal = 0;
            IntPtr sid = IntPtr.Zero;
            int sidSize = 0;
            StringBuilder domainName = new StringBuilder();
            int domainNameSize = 0;
            int sidNameUse = 0;

            // Change display name to account SID
            LookupAccountName(string.Empty, accountName, sid, ref sidSize, domainName, ref domainNameSize, ref sidNameUse);
            domainName = new StringBuilder(domainNameSize);
            sid = Marshal.AllocHGlobal(sidSize);
            var result = LookupAccountName(string.Empty, accountName, sid, ref sidSize, domainName, ref domainNameSize, ref sidNameUse);
            if (!result)
            {
                retVal = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
            }
            else
            {
                LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
                IntPtr policyHandle = IntPtr.Zero;
                LSA_OBJECT_ATTRIBUTES objAttrs = new LSA_OBJECT_ATTRIBUTES();

                objAttrs.Length = 0;
                objAttrs.RootDirectory = IntPtr.Zero;
                objAttrs.Attributes = 0;
                objAttrs.SecurityDescriptor = IntPtr.Zero;
                objAttrs.SecurityQualityOfService = IntPtr.Zero;

                // Open the policy on the local system with all access rights
                uint resultPolicy = LsaOpenPolicy(ref systemName, ref objAttrs,
                    access, out policyHandle);
                retVal = LsaNtStatusToWinError(resultPolicy);
                if (retVal == 0)
                {
                    // Add the right to the account.
                    LSA_UNICODE_STRING[] userRights = new LSA_UNICODE_STRING[1];
                    userRights[0] = new LSA_UNICODE_STRING();
                    userRights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);

                    // LSA string lengths are in bytes: Length excludes the terminator that
                    // StringToHGlobalUni writes, and MaximumLength includes it. For
                    // "SeServiceLogonRight" (19 characters) that gives 38 and 40.
                    userRights[0].Length = (UInt16)(privilegeName.Length * UnicodeEncoding.CharSize);
                    userRights[0].MaximumLength = (UInt16)((privilegeName.Length + 1) * UnicodeEncoding.CharSize);

                    uint res = LsaAddAccountRights(policyHandle, sid, userRights, 1);
                    retVal = LsaNtStatusToWinError(res);
                    // The unmanaged copy of the name is freed right after the call. The policy
                    // handle is closed only on this path because it is only open here.
                    Marshal.FreeHGlobal(userRights[0].Buffer);

                    LsaClose(policyHandle);
                }
                // Free memory allocated for the SID
                Marshal.FreeHGlobal(sid);

            }


            return retVal;
        }

        /// <summary>
        /// Access mask bits for LsaOpenPolicy; the access field ORs all thirteen, 0x1FFF, and
        /// narrows the result to int for the Int32 DesiredAccess parameter.
        /// </summary>
        private enum LSA_AccessPolicy : long
        {
            POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
            POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
            POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
            POLICY_TRUST_ADMIN = 0x00000008L,
            POLICY_CREATE_ACCOUNT = 0x00000010L,
            POLICY_CREATE_SECRET = 0x00000020L,
            POLICY_CREATE_PRIVILEGE = 0x00000040L,
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
            POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
            POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
            POLICY_SERVER_ADMIN = 0x00000400L,
            POLICY_LOOKUP_NAMES = 0x00000800L,
            POLICY_NOTIFICATION = 0x00001000L
        }

        /// <summary>
        /// Sequential layout so the struct matches the native layout LsaOpenPolicy reads;
        /// ObjectName keeps its default, zero lengths and a zero buffer pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public readonly LSA_UNICODE_STRING ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }
        /// <summary>
        /// Counted UTF-16 string used by LSA: Length and MaximumLength are byte counts and Buffer
        /// points to the characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public UInt16 MaximumLength;
            public IntPtr Buffer;

        }

        /// <summary>
        /// Reads the account's rights and, when SeServiceLogonRight is missing, calls setRight for
        /// the username in properties.DashboardOptions. A failed grant is only logged with its
        /// code. An exception from getRights, such as a Win32Exception for an unknown account, is
        /// logged and shown in an information message box, not rethrown.
        /// </summary>
        public void CheckLogonRights(string accountName)
        {
            try
            {
                var rightsList = getRights(accountName);

                // The match is exact and case-sensitive on the right's constant name.
                if (rightsList.Contains("SeServiceLogonRight"))
                {
                    Log.Info("User already has 'Log on as a service' right");
                }
                else
                {
                    Log.Info("User doesn't have 'Log on as a service' right");
                    var errCode = setRight(properties.DashboardOptions.IDSUsername, "SeServiceLogonRight");
                    if (errCode == 0)
                    {
                        Log.Info("'Log on as a service' right added");
                    }
                    else
                    {
                        Log.Info("'Log on as a service' right assignemnt failed : +winErrorCode : " + errCode);
                    }
                }

            }
            catch (Exception exp)
            {
                Log.Error("RemoteProgess.installProduct() : Exception : " + exp.Message);
                MessageBox.Show(Constants.LogonAsAServiceAssignmentFailed,
                    "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); 
            }
        }
    }
}
