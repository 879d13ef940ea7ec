namespace BribeNo.Tests
{
    public class ServerTests : PhoneTest
    {
        [Fact]
        public void SignedInUsersKeepTheirPlaceAndDeleteChangesNothing()
        {
            Assert.Equal("1", Post("/app/user/login", "{\"emuid\": \"1\", \"password\": \"\", \"appkey\": \"key-max-0001\"}"));
            Assert.Equal("-1", Post("/app/user/login", "{\"emuid\": \"2\", \"password\": \"" + Hash("falsch") + "\", \"appkey\": \"key-max-0001\"}"));
            Assert.Equal("1", Post("/app/user/login", "{\"emuid\": \"2\", \"password\": \"" + Hash("passwort") + "\"}"));
            Assert.Equal("1", Post("/app/user/login", "{\"emuid\": \"1\", \"appkey\": \"key-max-0001\"}"));

            HttpRequestMessage delete = new HttpRequestMessage(HttpMethod.Delete, Link + "/app/user/logout") { Content = new StringContent("{\"emuid\": \"1\"}") };
            Assert.False(new HttpClient().Send(delete).IsSuccessStatusCode);
            Assert.Equal("-2", Post("/app/user/login", "{\"emuid\": \"3\", \"appkey\": \"key-jonas-0003\"}"));
        }

        [Fact]
        public void AnswersAreLatin1AndUnknownUsersEmpty()
        {
            Assert.Equal("{\"Emuid\":\"2\",\"Initialen\":\"EK\",\"UserFirstname\":\"Erika\",\"Username\":\"Krüger\",\"WebClassified\":false}", Post("/app/user/get", "{\"initialen\": \"ek\"}"));
            Assert.Equal("{}", Post("/app/user/get", "{\"initialen\": \"\", \"appkey\": \"\"}"));
        }
    }
}
