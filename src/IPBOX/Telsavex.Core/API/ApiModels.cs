/*
 * Shapes of the JSON the API returns, read by Newtonsoft.Json in ApiClient.Send. A single result
 * sits under Data through DataRoot, and lists add TotalCount through ListRoot. Each detail type
 * extends its list-item type with extra fields.
 */
using System.Collections.Generic;

namespace Telsavex.Core.API.ApiModels
{
    public class DataRoot<T>
    {
        /// <summary>
        /// Left null when the JSON has no data field; PagedListViewModel treats a null list as an
        /// empty page.
        /// </summary>
        public T? Data { get; set; }
    }

    /// <summary>
    /// 목록 응답: 한 페이지의 항목과 전체 개수
    /// </summary>
    public class ListRoot<T> : DataRoot<List<T>>
    {
        /// <summary>
        /// Counts items across all pages, not just this one; LoadNextPage stops once the loaded
        /// count reaches it.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class LoginResponse
    {
        public string AccessToken { get; set; } = string.Empty;
        public string RefreshToken { get; set; } = string.Empty;
        public string MemberType { get; set; } = string.Empty;
    }

    public class ServiceItem
    {
        public string SubId { get; set; } = string.Empty;
        public string ServiceName { get; set; } = string.Empty;
        public bool IsUsed { get; set; }
    }

    public class ServiceDetail : ServiceItem
    {
        public string ServerAddress { get; set; } = string.Empty;
        public string VpnId { get; set; } = string.Empty;
        public string VpnPassword { get; set; } = string.Empty;
    }

    public class ServiceDetailRoot : DataRoot<ServiceDetail> { }

    public class NoticeItem
    {
        public int No { get; set; }
        public string Title { get; set; } = string.Empty;
        public string? RegDate { get; set; }
    }

    public class NoticeDetail : NoticeItem
    {
        public string Content { get; set; } = string.Empty;
    }

    public class NoticeDetailRoot : DataRoot<NoticeDetail> { }
}
