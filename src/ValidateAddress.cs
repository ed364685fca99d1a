/*
 * Checks text entered as a port number or an IPv4 address, returning false instead of throwing for
 * null, empty or unparsable input.
 */
using System;
namespace VELLENO.WIN._002
{
    class ValidateAddress
    {
        public static Boolean IsValidPort(String Port)
        {
            try
            {
                if ((Port == null) || (Port.Length == 0))
                {
                    return false;
                }

                // int.Parse accepts surrounding spaces and a sign, so " 80" and "+80" pass, while
                // "80000" fails the range check and overflow is caught.
                int i = int.Parse(Port);
                if ((i >= 1) && (i <= 65535))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

        }

        public static Boolean IsValidIP(String ip)
        {
            try
            {
                int i;

                if ((ip == null) || (ip.Length == 0))
                {
                    return false;
                }

                // Exactly four parts are required, so "1.2.3" fails. An empty part, as in
                // "1..2.3", makes int.Parse throw, and the catch returns false.
                String[] str = ip.Split(new String[] { "." }, StringSplitOptions.None);
                if (str.Length != 4)
                {
                    return false;
                }

                foreach (String strTemp in str)
                {
                    i = int.Parse(strTemp);
                    if ((i < 0) || (i > 255))
                    {
                        return false;
                    }
                }

                if (ip.EndsWith("."))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
