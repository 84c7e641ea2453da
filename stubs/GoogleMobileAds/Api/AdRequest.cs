// Stand-in for Google Mobile Ads' AdRequest and its Builder: the targeting of an ad request
// (test devices, keywords, birthday, gender, child-directed tag). No ad server reads it; its
// summary shows on the banner's screen print.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private readonly List<string> testDevices = new List<string>();
        private readonly List<string> keywords = new List<string>();
        private DateTime? birthday;
        private Gender? gender;
        private bool? childDirected;

        // Unset values print as "none".
        public override string ToString()
        {
            return "testDevices=" + List(testDevices) + " keywords=" + List(keywords)
                + " birthday=" + (birthday.HasValue ? birthday.Value.ToString("yyyy-MM-dd") : "none")
                + " gender=" + (gender.HasValue ? gender.Value.ToString() : "none")
                + " childDirected=" + (childDirected.HasValue ? childDirected.Value.ToString() : "none");
        }

        private static string List(List<string> items)
        {
            return items.Count == 0 ? "none" : string.Join(",", items);
        }

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.testDevices.Add(deviceId);
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                request.keywords.Add(keyword);
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                request.birthday = birthday;
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                request.gender = gender;
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                request.childDirected = tagForChildDirectedTreatment;
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }
}
