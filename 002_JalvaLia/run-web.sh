#!/usr/bin/env bash
# 启动网页运行时：编译后把网站（ee.aspx、Web.config、脚本、bin/）放到out/web，在127.0.0.1上启动
# fastcgi-mono-server4和nginx；脚本结束（Ctrl+C）时两个都停止。
# 用法：bash 002_JalvaLia/run-web.sh [端口，默认8080] [项目所在文件夹，默认002_JalvaLia/sample]
set -euo pipefail
cd "$(dirname "$0")/.."
port=${1:-8080}
projects=$(realpath "${2:-002_JalvaLia/sample}")
site=$PWD/out/web
export MONO_IOMAP=all

dotnet build EBuilder.csproj -c Release -o "$site/bin"
cp 002_JalvaLia/src/WebApplication1/{ee.aspx,Web.config,eio.js,eengine.js} "$site/"
ln -sfn "$projects" "$site/projects"
mkdir -p "$site/Account" "$site/App_Data"
cp 002_JalvaLia/src/WebApplication1/Account/Register.aspx "$site/Account/"
# 会员数据库：Mono建的是没有表的空文件，所以没有时按App_Data/aspnetdb.sql建好
[ -f "$site/App_Data/aspnetdb.sqlite" ] || sqlite3 "$site/App_Data/aspnetdb.sqlite" < 002_JalvaLia/src/WebApplication1/App_Data/aspnetdb.sql
mkdir -p "$site/nginx/tmp"
cat > "$site/nginx/nginx.conf" <<EOF
daemon off;
pid $site/nginx/nginx.pid;
error_log $site/nginx/error.log;
events {}
http {
  access_log $site/nginx/access.log;
  client_max_body_size 100m;
  client_body_temp_path $site/nginx/tmp/body;
  fastcgi_temp_path $site/nginx/tmp/fastcgi;
  proxy_temp_path $site/nginx/tmp/proxy;
  uwsgi_temp_path $site/nginx/tmp/uwsgi;
  scgi_temp_path $site/nginx/tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $site;
    # ee.aspx是网站唯一的页面：网站根目录（如注册后没有ReturnUrl时的~/）也由它回答
    rewrite ^/\$ /ee.aspx last;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$((port + 1));
    }
  }
}
EOF

fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:$((port + 1)) &
fpid=$!
nginx -p "$site/nginx" -c nginx.conf &
npid=$!
trap 'kill $npid $fpid 2>/dev/null' EXIT
echo "网页运行时：http://127.0.0.1:$port/ee.aspx"
wait -n
