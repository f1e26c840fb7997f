/*
 * Tests whether an IP address lies between two bounds, inclusive at both ends. The constructor
 * stores both bound addresses with their raw bytes and takes the address family from the start
 * bound alone. Contains compares an address's bytes against those arrays in network order. For the
 * range to mean anything, both bounds must be in one family and the start must not exceed the end.
 */
using System.Net;

namespace Utilities
{
    /// <summary>
    /// 시작 IP ~ 끝 IP 범위
    /// </summary>
    public class IpRange
    {
        #region 데이타 멤버 정의 (StartIP/EndIP)

        private readonly byte[] __BytesDataInClassCtorStartIPString;

        private readonly byte[] __BytesDataInClassCtorEndIPString;

        private readonly System.Net.Sockets.AddressFamily _AddressFamily;

        private readonly System.Net.IPAddress __objectDataInClassCtorStartIP;

        private readonly System.Net.IPAddress __objectDataInClassCtorEndIP;

        #endregion

        #region StartIP/EndIP

        public System.Net.IPAddress LowerAddress
            => __objectDataInClassCtorStartIP;

        public System.Net.IPAddress UpperAddress
            => __objectDataInClassCtorEndIP;

        #endregion

        #region 생성자

        /// <summary>
        ///     [ Constructor (Default) ]
        /// </summary>
        /// 
        /// <param name="StartIP">시작 IP</param>
        /// <param name="EndIP">끝 IP</param>   
        public IpRange(IPAddress StartIP, IPAddress EndIP)
        {
            __objectDataInClassCtorStartIP = StartIP;

            __objectDataInClassCtorEndIP = EndIP;

            _AddressFamily = StartIP.AddressFamily;

            __BytesDataInClassCtorStartIPString = StartIP.GetAddressBytes();

            __BytesDataInClassCtorEndIPString = EndIP.GetAddressBytes();
        }

        #endregion

        #region Method ... Contains (IPAddress)

        /// <summary>
        ///     주소가 범위 안에 있는지 확인
        /// </summary>
        /// 
        /// <param name="Address"></param>
        /// 
        /// <returns></returns>
        public bool Contains(IPAddress Address)
        {
            if (Address.AddressFamily != _AddressFamily)
                return false;

            var compareAddress = Address.GetAddressBytes();

            var lowerBytes = true;  ///< 전체 옥텟에서 최소 배열

            var upperBytes = true;  ///< 전체 옥텟에서 최대 배열

            for (var i = 0; lowerBytes || upperBytes; i++)
            {
                // Every byte matched a bound all the way to the end, as when the address equals
                // the start or the end, so it is inside the range.
                if (i >= __BytesDataInClassCtorStartIPString.Length)
                    return true;

                if ((lowerBytes && compareAddress[i] < __BytesDataInClassCtorStartIPString[i]) ||
                    (upperBytes && compareAddress[i] > __BytesDataInClassCtorEndIPString[i]))
                    return false;

                lowerBytes &= compareAddress[i] == __BytesDataInClassCtorStartIPString[i];

                upperBytes &= compareAddress[i] == __BytesDataInClassCtorEndIPString[i];
            }

            return true;
        }

        #endregion
    }
}
