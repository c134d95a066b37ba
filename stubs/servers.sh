#!/usr/bin/env bash
# Installs from Debian's packages what is missing and starts on 127.0.0.1 the servers that the
# tests and the example check; a server already listening is left as it is. The ports and the
# user are listed in the README.
set -e
cd "$(dirname "$0")"
RUN=/tmp/welsavel-servers
PY=/usr/bin/python3
mkdir -p $RUN/ftp

listening() { (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; }
background() { local log=$1; shift; setsid "$@" > $RUN/$log.log 2>&1 < /dev/null & }

missing=$(for p in redis-server rabbitmq-server python3-pyftpdlib openssh-server python3-aiosmtpd openssl ca-certificates; do
    dpkg-query -W -f '${Status}' $p 2> /dev/null | grep -q 'ok installed' || echo $p; done)
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing > $RUN/apt.log
fi

# The user that FTP, SFTP, SMTP and the CouchDB stand-in accept
id monitor > /dev/null 2>&1 || useradd -m monitor
echo "monitor:monitor-pass" | chpasswd

listening 6379 || redis-server --bind 127.0.0.1 --port 6379 --daemonize yes > /dev/null
if ! listening 5673; then
    printf 'NODE_IP_ADDRESS=127.0.0.1\nNODE_PORT=5673\n' > /etc/rabbitmq/rabbitmq-env.conf
    rabbitmq-server -detached
fi
listening 2121 || background ftp $PY -m pyftpdlib -i 127.0.0.1 -p 2121 -u monitor -P monitor-pass -d $RUN/ftp
if ! listening 2222; then
    mkdir -p /run/sshd
    ssh-keygen -A > /dev/null
    /usr/sbin/sshd -p 2222 -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes
fi
listening 2525 || background smtp $PY smtp_server.py 2525 monitor monitor-pass
listening 5984 || background couchdb $PY couchdb_server.py 5984 monitor monitor-pass monitoring
listening 1433 || background tds $PY tds_server.py 1433
if ! listening 443; then
    # A certificate for localhost, valid for 100 days, that the machine is made to trust
    openssl req -x509 -newkey rsa:2048 -nodes -days 100 -subj /CN=localhost -addext subjectAltName=DNS:localhost \
        -keyout $RUN/localhost.key -out $RUN/localhost.crt 2> /dev/null
    cp $RUN/localhost.crt /usr/local/share/ca-certificates/welsavel-localhost.crt
    update-ca-certificates > /dev/null 2>&1
    background tls openssl s_server -accept 127.0.0.1:443 -cert $RUN/localhost.crt -key $RUN/localhost.key -www
fi

for port in 6379 5673 2121 2222 2525 5984 1433 443; do
    for _ in $(seq 120); do listening $port && break; sleep 1; done
    listening $port || { echo "nothing listens on 127.0.0.1:$port; logs in $RUN" >&2; exit 1; }
done
